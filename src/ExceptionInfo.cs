/*
 * Carries one client-side error report. Properties without ScriptIgnore are mapped to and from the
 * script payload. The ScriptIgnore ones (user, address, agent, server time, cookies, extra data)
 * are left out of that mapping; ExceptionLogService fills most of them on the server before
 * handing the record to ExceptionLogManager. String fields start empty rather than null, and the
 * collection properties create their containers on first read, so WebClientExceptionEvent can read
 * them without null checks.
 */
namespace Ajax.Logging
{
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;

/// <summary>
/// A serializable container used to store all the relevant data to an exception.
/// </summary>
public class ExceptionInfo
{
    #region Fields

    private int _code;
    private string _type = string.Empty;
    private string _message = string.Empty;
    private string _description = string.Empty;
    private string _stackTrace = string.Empty;
    /// <summary>
    /// -1 marks an unknown line, and WebClientExceptionEvent prints it as is.
    /// </summary>
    private int _lineNumber = -1;
    private string _url = string.Empty;
    private string _referrer = string.Empty;
    private List<string> _scripts;
    private string _userName = string.Empty;
    private bool _isAuthenticated;
    private string _ipAddress = string.Empty;
    private string _dns = string.Empty;
    private string _userAgent = string.Empty;
    /// <summary>
    /// Stays DateTime.MinValue until ExceptionLogService stamps it with the UTC time the batch was
    /// received.
    /// </summary>
    private DateTime _serverTime = DateTime.MinValue;
    private IDictionary<string, string> _cookies;
    private IDictionary<string, object> _additionalData;

    #endregion Fields

    #region Properties

    public int Code
    {
        get { return _code; }
        set { _code = value; }
    }

    public string Type
    {
        get { return _type; }
        set { _type = value; }
    }

    public string Message
    {
        get { return _message; }
        set { _message = value; }
    }

    public string Description
    {
        get { return _description; }
        set { _description = value; }
    }

    public string StackTrace
    {
        get { return _stackTrace; }
        set { _stackTrace = value; }
    }

    public int LineNumber
    {
        get { return _lineNumber; }
        set { _lineNumber = value; }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Microsoft.Design",
        "CA1056:UriPropertiesShouldNotBeStrings")]
    public string Url
    {
        get { return _url; }
        set { _url = value; }
    }

    public string Referrer
    {
        get { return _referrer; }
        set { _referrer = value; }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Microsoft.Design",
        "CA1002:DoNotExposeGenericLists")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Microsoft.Usage",
        "CA2227:CollectionPropertiesShouldBeReadOnly")]
    public List<string> Scripts
    {
        // Never returns null: a null field, even one set through the setter below, is replaced by
        // a new empty list on the next read.
        get
        {
            if (_scripts == null)
            {
                _scripts = new List<string>();
            }

            return _scripts;
        }
        set
        {
            _scripts = value;
        }
    }

    /// <summary>
    /// ScriptIgnore keeps this and the following server-side properties out of JavaScriptSerializer
    /// conversion, so they are neither read from nor written to the script payload.
    /// </summary>
    [ScriptIgnore]
    public bool IsAuthenticated
    {
        get { return _isAuthenticated; }
        set { _isAuthenticated = value; }
    }

    [ScriptIgnore]
    public string UserName
    {
        get { return _userName; }
        set { _userName = value; }
    }

    [ScriptIgnore]
    public string IPAddress
    {
        get { return _ipAddress; }
        set { _ipAddress = value; }
    }

    [ScriptIgnore]
    public string Dns
    {
        get { return _dns; }
        set { _dns = value; }
    }

    [ScriptIgnore]
    public string UserAgent
    {
        get { return _userAgent; }
        set { _userAgent = value; }
    }

    [ScriptIgnore]
    public DateTime ServerTime
    {
        get { return _serverTime; }
        set { _serverTime = value; }
    }

    [ScriptIgnore]
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Microsoft.Usage",
        "CA2227:CollectionPropertiesShouldBeReadOnly")]
    public IDictionary<string, string> Cookies
    {
        // Lazily created like Scripts; ExceptionLogService overwrites it with one dictionary that
        // all records of a request share.
        get
        {
            if (_cookies == null)
            {
                _cookies = new Dictionary<string, string>();
            }

            return _cookies;
        }
        set
        {
            _cookies = value;
        }
    }

    /// <summary>
    /// Get-only, so callers add entries to the lazily created dictionary rather than replacing it.
    /// </summary>
    [ScriptIgnore]
    public IDictionary<string, object> AdditionalData
    {
        get
        {
            if (_additionalData == null)
            {
                _additionalData = new Dictionary<string, object>();
            }

            return _additionalData;
        }
    }

    #endregion Properties
}
}
