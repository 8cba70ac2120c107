/// <summary>
/// Appends each error's text to the element with the given client ID, the separator being markup.
/// </summary>
Type.registerNamespace('Ajax.Logging');

Ajax.Logging.PanelListener = function(separator, panelId) {
    Ajax.Logging.PanelListener.initializeBase(this, [separator]);
    this._panelId = panelId;
};

Ajax.Logging.PanelListener.prototype = {
    publishException: function(exception) {
        $get(this._panelId).innerHTML += this.formatException(exception, Ajax.Logging.PanelListener._htmlEncode);
    }
};

Ajax.Logging.PanelListener._htmlEncode = function(text) {
    return text.replace(/&/g, '&amp;').replace(/</g, '&lt;').replace(/>/g, '&gt;');
};

Ajax.Logging.PanelListener.registerClass('Ajax.Logging.PanelListener', Ajax.Logging.BaseListener);

if (typeof(Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
