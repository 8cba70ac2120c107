/// <summary>
/// The page's one ExceptionManager, which turns each error into a record and hands it to its listeners,
/// and BaseListener, the base of those listeners.
/// </summary>
Type.registerNamespace('Ajax.Logging');

Ajax.Logging.ExceptionManager = function() {
    this._listeners = [];
};

Ajax.Logging.ExceptionManager.prototype = {
    addListener: function(listener) {
        Array.add(this._listeners, listener);
    },

    publishException: function(code, error) {
        // The record's fields are those of the server's ExceptionInfo, which the web service binds.
        var exception = {
            Code: code,
            Type: error.name || '',
            Message: error.message || '',
            Description: error.description || '',
            Url: error.url || window.location.href,
            Referrer: document.referrer,
            Scripts: []
        };

        if (error.stack) {
            exception.StackTrace = error.stack;
        }

        if (typeof(error.lineNumber) === 'number') {
            exception.LineNumber = error.lineNumber;
        }

        var scripts = document.getElementsByTagName('script');
        for (var i = 0; i < scripts.length; i++) {
            if (scripts[i].src) {
                Array.add(exception.Scripts, scripts[i].src);
            }
        }

        for (var j = 0; j < this._listeners.length; j++) {
            this._listeners[j].publishException(exception);
        }
    }
};

Ajax.Logging.ExceptionManager.registerClass('Ajax.Logging.ExceptionManager');

Ajax.Logging.ExceptionManager._instance = null;

Ajax.Logging.ExceptionManager.getInstance = function() {
    if (!Ajax.Logging.ExceptionManager._instance) {
        Ajax.Logging.ExceptionManager._instance = new Ajax.Logging.ExceptionManager();
    }

    return Ajax.Logging.ExceptionManager._instance;
};

Ajax.Logging.BaseListener = function(separator) {
    this._separator = separator || '\n';
};

Ajax.Logging.BaseListener.prototype = {
    publishException: function(exception) {
        throw Error.notImplemented();
    },

    formatException: function(exception, encode) {
        // Each line of the record's text ends with the separator, and one more ends the record.
        var names = ['Code', 'Type', 'Message', 'Description', 'StackTrace', 'LineNumber', 'Url', 'Referrer'];
        var text = '';

        for (var i = 0; i < names.length; i++) {
            var value = exception[names[i]];

            if (typeof(value) !== 'undefined' && value !== '') {
                var lines = (names[i] + ': ' + value).split('\n');

                for (var j = 0; j < lines.length; j++) {
                    text += (encode ? encode(lines[j]) : lines[j]) + this._separator;
                }
            }
        }

        return text + this._separator;
    }
};

Ajax.Logging.BaseListener.registerClass('Ajax.Logging.BaseListener');

if (typeof(Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
