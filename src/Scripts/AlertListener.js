/// <summary>
/// Shows each error's text in an alert box.
/// </summary>
Type.registerNamespace('Ajax.Logging');

Ajax.Logging.AlertListener = function() {
    Ajax.Logging.AlertListener.initializeBase(this);
};

Ajax.Logging.AlertListener.prototype = {
    publishException: function(exception) {
        alert(this.formatException(exception));
    }
};

Ajax.Logging.AlertListener.registerClass('Ajax.Logging.AlertListener', Ajax.Logging.BaseListener);

if (typeof(Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
