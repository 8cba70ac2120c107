using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Security.Permissions;
using System.Web;
using System.Web.UI;
using System.Web.UI.Design;

namespace Ajax.Logging
{
	/// <summary>
	/// Calls the .NET Ajax Web Service to log errors.
	/// </summary>
	[AspNetHostingPermission(SecurityAction.InheritanceDemand, Level = AspNetHostingPermissionLevel.Minimal)]
	[AspNetHostingPermission(SecurityAction.Demand, Level = AspNetHostingPermissionLevel.Minimal)]
	public class WebServiceListener : BaseListener
	{
		private const int DefaultInterval = 10000;
		private const int MinimumInterval = 3000;

		/// <summary>
		/// These start empty and stay empty unless set, which makes CreateScript throw.
		/// </summary>
		private string _servicePath = String.Empty;
		private string _serviceMethod = String.Empty;
		private int _logInterval = DefaultInterval;

		/// <summary>
		/// Gets or sets the web service path.
		/// </summary>
		/// <value>
		/// The default value is an empty <b>String</b>.
		/// </value>
		[DefaultValue("")]
		[Category("Behavior")]
		[Editor(typeof(UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string ServicePath
		{
			[DebuggerStepThrough]
			get { return _servicePath; }
			[DebuggerStepThrough]
			set { _servicePath = value; }
		}

		/// <summary>
		/// Gets or sets the web service method.
		/// </summary>
		/// <value>
		/// The default value is an empty <b>String</b>.
		/// </value>
		[DefaultValue("")]
		[Category("Behavior")]
		public string ServiceMethod
		{
			[DebuggerStepThrough]
			get { return _serviceMethod; }
			[DebuggerStepThrough]
			set { _serviceMethod = value; }
		}

		/// <summary>
		/// Gets or sets the time in miliseconds between calls to the web service.
		/// </summary>
		/// <value>
		/// The default value is <b>10000</b>.
		/// </value>
		/// <exception cref="ArgumentException">Interval was less than 3000 miliseconds.</exception>
		[DefaultValue(DefaultInterval)]
		[Category("Behavior")]
		public int LogInterval
		{
			[DebuggerStepThrough]
			get { return _logInterval; }
			[DebuggerStepThrough]
			[SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", Justification = "Assembly is not localized")]
			set 
			{
				// Values below 3000 ms throw, so a page can't set the web service to be called
				// more often than every three seconds. For example, 2999 is rejected and 3000 is
				// accepted.
				if (value < MinimumInterval)
				{
					throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, "Intrval must be greater than or equal to {0} miliseconds.", MinimumInterval.ToString(CultureInfo.CurrentCulture)));
				}

				_logInterval = value; 
			}
		}

		/// <summary>
		/// Gets the script appropriate for this listener that will be called when the <see cref="ExceptionManager"/> is created.
		/// </summary>
		/// <value>
		/// The script that adds this listener to the client side <b>ExceptionManager</b>.
		/// </value>
		/// <exception cref="InvalidOperationException">ServicePath or ServiceMethod was not specified.</exception>
		[Browsable(false)]
		public override string CreateScript
		{
			[DebuggerStepThrough]
			[SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", Justification = "Assembly is not localized")]
			get
			{
				// Both the path and the method are required before any script is generated, so a
				// misconfigured listener fails the page at PreRender instead of failing quietly in
				// the browser.
				if (String.IsNullOrEmpty(ServicePath))
				{
					throw new InvalidOperationException("ServicePath must be specified.");
				}

				if (String.IsNullOrEmpty(ServiceMethod))
				{
					throw new InvalidOperationException("ServiceMethod must be specified.");
				}

				// The server type's full name doubles as the client constructor name, so the
				// client script must define Ajax.Logging.WebServiceListener under the same
				// namespace. ResolveClientUrl turns an app-relative path such as "~/Log.asmx" into
				// one the browser can use. The interval is written as a bare number, e.g. "...,
				// 'LogError', 10000));".
				return String.Format(CultureInfo.CurrentCulture, "Ajax.Logging.ExceptionManager.getInstance().addListener(new {0}('', '{1}', '{2}', {3}));", GetType().FullName, Owner.Page.ResolveClientUrl(ServicePath), ServiceMethod, LogInterval.ToString(CultureInfo.CurrentCulture));
			}
		}

		/// <summary>
		/// Gets the embedded resources that belong to this listener.
		/// </summary>
		/// <returns>
		/// A <b>IEnumerable</b> list of <see cref="ScriptReference" />s.
		/// </returns>
		[Browsable(false)]
		public override IEnumerable<ScriptReference> ScriptReferences
		{
			[DebuggerStepThrough]
			get
			{
				return new ScriptReference[]
					   {
						   new ScriptReference(Owner.Page.ClientScript.GetWebResourceUrl(GetType(), "Ajax.Logging.Scripts.WebServiceListener.js"))
					   };
			}
		}
	}
}
