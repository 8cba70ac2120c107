/// <summary>
/// Writes each error's text through Sys.Debug.trace.
/// </summary>
Type.registerNamespace('Ajax.Logging');

Ajax.Logging.SysDebugListener = function() {
    Ajax.Logging.SysDebugListener.initializeBase(this);
};

Ajax.Logging.SysDebugListener.prototype = {
    publishException: function(exception) {
        Sys.Debug.trace(this.formatException(exception));
    }
};

Ajax.Logging.SysDebugListener.registerClass('Ajax.Logging.SysDebugListener', Ajax.Logging.BaseListener);

if (typeof(Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
