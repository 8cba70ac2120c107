/// <summary>
/// Queues the error records and sends those queued in one call to the web service every interval ms.
/// </summary>
Type.registerNamespace('Ajax.Logging');

Ajax.Logging.WebServiceListener = function(separator, servicePath, serviceMethod, interval) {
    Ajax.Logging.WebServiceListener.initializeBase(this, [separator]);
    this._servicePath = servicePath;
    this._serviceMethod = serviceMethod;
    this._exceptions = [];
    window.setInterval(Function.createDelegate(this, this._send), interval);
};

Ajax.Logging.WebServiceListener.prototype = {
    publishException: function(exception) {
        Array.add(this._exceptions, exception);
    },

    _send: function() {
        if (this._exceptions.length > 0) {
            // A failed call is dropped: reporting it would be one more error to send.
            Sys.Net.WebServiceProxy.invoke(this._servicePath, this._serviceMethod, false, { exceptions: this._exceptions }, null, function() { });
            this._exceptions = [];
        }
    }
};

Ajax.Logging.WebServiceListener.registerClass('Ajax.Logging.WebServiceListener', Ajax.Logging.BaseListener);

if (typeof(Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
