using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Security.Permissions;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.Design;

namespace Ajax.Logging
{
	/// <summary>
	/// Defines the <b>ExceptionManagerDesigner</b> which is the associate design time class
	/// for the <see cref="ExceptionManager"/> server control.
	/// </summary>
	internal sealed class ExceptionManagerDesigner : ControlDesigner
	{
		private ExceptionManager _exceptionManager;

		/// <summary>
		/// Gets the design time HTML of the server control.
		/// </summary>
		/// <returns>
		/// HTML denoting design time markup.
		/// </returns>
		public override string GetDesignTimeHtml()
		{
			// This holds the ID of the component passed to Initialize, which must run first.
			return "<div>ExceptionManager - " + _exceptionManager.ID + "</div>";
		}

		/// <summary>
		/// Initializes the designer and attaches it to the given <see cref="IComponent"/>.
		/// </summary>
		/// <param name="component">
		/// The <b>IComponent</b> to associate with the designer.
		/// </param>
		public override void Initialize(IComponent component)
		{
			// The cast throws for any component other than an ExceptionManager, which the Designer
			// attribute guarantees.
			_exceptionManager = (ExceptionManager)component;
			base.Initialize(component);
		}
	}

	/// <summary>
	/// A server control which handles ASP.NET Ajax exceptions.
	/// </summary>
	[AspNetHostingPermission(SecurityAction.InheritanceDemand, Level = AspNetHostingPermissionLevel.Minimal)]
	[AspNetHostingPermission(SecurityAction.Demand, Level = AspNetHostingPermissionLevel.Minimal)]
	[Designer(typeof(ExceptionManagerDesigner))]
	[DefaultProperty("HandleUnhandledException")]
	[ParseChildren(true, "Listeners")]
	[PersistChildren(false)]
	[ToolboxData("<{0}:ExceptionManager runat=\"server\"></{0}:ExceptionManager>")]
	public class ExceptionManager : Control, IScriptControl
	{
		private const int DefaultUnhandledExceptionCode = 105000;
		private const int DefaultUpdatePanelExceptionCode = 105001;

		private ListenerCollection _listeners;

		/// <summary>
		/// Gets a collection of <see cref="BaseListener"/>s that should process exceptions in addition to the built
		/// in <see cref="WebServiceListener"/>.
		/// </summary>
		/// <value>
		/// The collection of <b>BaseListener</b> instances.
		/// </value>
		[DefaultValue(null)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public ListenerCollection Listeners
		{
			[DebuggerStepThrough]
			get
			{
				if (_listeners == null)
				{
					// Created on first access so that parsed inner listener markup and code share
					// one collection owned by this control.
					_listeners = new ListenerCollection(this);
				}

				return _listeners;
			}
		}

		/// <summary>
		/// Gets or sets whether the control is visible. For the <see cref="ExceptionManager"/>, setting this property
		/// throws a <see cref="NotImplementedException"/>.
		/// </summary>
		/// <value>
		/// The visibility of the base control.
		/// </value>
		/// <exception cref="NotImplementedException">The Visible property isn't applicable to the ExceptionManager.</exception>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override bool Visible
		{
			[DebuggerStepThrough]
			get { return base.Visible; }
			[DebuggerStepThrough]
			set { throw new NotImplementedException(); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether unhandled exceptions over ridden with a call
		/// to the web service.
		/// </summary>
		/// <value>
		/// The default value is <b>true</b>.
		/// </value>
		[DefaultValue(true)]
		[Category("Behavior")]
		public bool HandleUnhandledException
		{
			[DebuggerStepThrough]
			get
			{
				object value = ViewState["handleUnhandledException"];

				// A missing ViewState entry means the value was never set, so the default of true
				// applies. Only an explicit false turns handling off.
				return value == null || ((bool)value);
			}
			[DebuggerStepThrough]
			set { ViewState["handleUnhandledException"] = value; }
		}

		/// <summary>
		/// Gets or sets the error code to send to the publishException web service call.
		/// </summary>
		/// <value>
		/// The default value is <b>105000</b>.
		/// </value>
		[DefaultValue(DefaultUnhandledExceptionCode)]
		[Category("Behavior")]
		public int UnhandledExceptionCode
		{
			[DebuggerStepThrough]
			get
			{
				object value = ViewState["unhandledExceptionCode"];

				// When the code was never set, the constant is used; for example, it returns
				// 105000 until a page assigns another value.
				return value == null ? DefaultUnhandledExceptionCode : ((int)value);
			}
			[DebuggerStepThrough]
			set { ViewState["unhandledExceptionCode"] = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to indicate in the browser an error occured.
		/// </summary>
		/// <value>
		/// The default value is <b>false</b>.
		/// </value>
		[DefaultValue(false)]
		[Category("Behavior")]
		public bool ShowUnhandledException
		{
			[DebuggerStepThrough]
			get
			{
				object value = ViewState["showUnhandledException"];

				// With no stored value this returns false, so errors stay hidden unless the page
				// asks to show them.
				return value != null && ((bool)value);
			}
			[DebuggerStepThrough]
			set { ViewState["showUnhandledException"] = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether UpdatePanel exceptions over ridden with a call
		/// to the web service.
		/// </summary>
		/// <value>
		/// The default value is <b>true</b>.
		/// </value>
		[DefaultValue(true)]
		[Category("Behavior")]
		public bool HandleUpdatePanelException
		{
			[DebuggerStepThrough]
			get
			{
				object value = ViewState["handleUpdatePanelException"];

				return value == null || ((bool)value);
			}
			[DebuggerStepThrough]
			set { ViewState["handleUpdatePanelException"] = value; }
		}

		/// <summary>
		/// Gets or sets the error code to send to the publishException web service call.
		/// </summary>
		/// <value>
		/// The default value is <b>105001</b>.
		/// </value>
		[DefaultValue(DefaultUpdatePanelExceptionCode)]
		[Category("Behavior")]
		public int UpdatePanelExceptionCode
		{
			[DebuggerStepThrough]
			get
			{
				object value = ViewState["updatePanelExceptionCode"];

				return value == null ? DefaultUpdatePanelExceptionCode : ((int)value);
			}
			[DebuggerStepThrough]
			set { ViewState["updatePanelExceptionCode"] = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to indicate in the browser an error occured.
		/// </summary>
		/// <value>
		/// The default value is <b>false</b>.
		/// </value>
		[DefaultValue(false)]
		[Category("Behavior")]
		public bool ShowUpdatePanelException
		{
			[DebuggerStepThrough]
			get
			{
				object value = ViewState["showUpdatePanelException"];

				return value != null && ((bool)value);
			}
			[DebuggerStepThrough]
			set { ViewState["showUpdatePanelException"] = value; }
		}

		/// <summary>
		/// Gets an <b>IEnumerable</b> list of <see cref="ScriptDescriptor"/>s.
		/// </summary>
		/// <returns>
		/// An empty <b>IEnumerable</b> list of <b>ScriptDescriptor</b>s.
		/// </returns>
		public IEnumerable<ScriptDescriptor> GetScriptDescriptors()
		{
			// This control has no client component to describe; it works only through the
			// generated script blocks.
			yield break;
		}

		/// <summary>
		/// Gets an <b>IEnumerable</b> list of <see cref="ScriptReference"/>s.
		/// </summary>
		/// <returns>
		/// The <b>IEnumerable</b> list of <b>ScriptReference</b>s.
		/// </returns>
		public IEnumerable<ScriptReference> GetScriptReferences()
		{
			List<ScriptReference> references = new List<ScriptReference>();

			// The core ExceptionManager script is listed before any listener script, so the client
			// ExceptionManager type exists when listener scripts load.
			references.Add(new ScriptReference(Page.ClientScript.GetWebResourceUrl(GetType(), "Ajax.Logging.Scripts.ExceptionManager.js")));

			foreach (BaseListener listener in Listeners)
			{
				// Each listener adds its own client scripts, so the page loads a listener's client
				// type only when that listener is configured.
				references.AddRange(listener.ScriptReferences);
			}

			return references.ToArray();
		}

		/// <summary>
		/// Raises the PreRender event.
		/// </summary>
		/// <param name="e">
		/// An <see cref="EventArgs"/> that contains the event data.
		/// </param>
		[SuppressMessage("Microsoft.Security", "CA2109:ReviewVisibleEventHandlers", Justification = "Control.OnPreRender() is a common method to prepare the control for rendering.")]
		protected override void OnPreRender(EventArgs e)
		{
			ScriptManager manager = ScriptManager.GetCurrent(Page);

			if (manager == null)
			{
				// Script references and partial-update hooks all depend on a ScriptManager, so a
				// page without one fails here rather than emitting broken script.
				throw new InvalidOperationException("ScriptManager required on the page.");
			}

			// The control must be registered here, during PreRender, for the ScriptManager to
			// collect GetScriptReferences. Render later relies on this registration when it
			// registers descriptors.
			manager.RegisterScriptControl<ExceptionManager>(this);

			// The three scripts use distinct keys, so registering more than once in the same
			// request adds each block only once.
			GenerateUnhandledErrorScript();
			GenerateListenersCreateScript();
			GenerateUpdatePanelErrorScript();

			base.OnPreRender(e);
		}

		/// <summary>
		/// Sends server control content to a provided HtmlTextWriter object, which writes the
		/// content to be rendered on the client.
		/// </summary>
		/// <param name="writer">
		/// The <see cref="HtmlTextWriter"/> object that receives the control content.
		/// </param>
		protected override void Render(HtmlTextWriter writer)
		{
			if (!DesignMode)
			{
				// The ScriptManager's presence has already been checked in OnPreRender.
				// Descriptors are not registered at design time because there is no live
				// ScriptManager there.
				ScriptManager.GetCurrent(Page).RegisterScriptDescriptors(this);
			}

			base.Render(writer);
		}

		private void GenerateUnhandledErrorScript()
		{
			if (HandleUnhandledException)
			{
				// Returning true from window.onerror stops the browser's own error display, so the
				// flag is inverted: ShowUnhandledException false gives "return true;".
				// Boolean.ToString yields "True" or "False", which must be lowercased to be a
				// valid script literal.
				string generatedScript = "window.onerror = function(message, url, lineNumber)\n{\n\tvar e = Error.create(message, {description:message, name:'UnhandledError', lineNumber:lineNumber, url:url});\n\tAjax.Logging.ExceptionManager.getInstance().publishException(" + UnhandledExceptionCode.ToString(CultureInfo.CurrentCulture) + ", e);\n\treturn " + ((!ShowUnhandledException).ToString(CultureInfo.InvariantCulture).ToLower(CultureInfo.InvariantCulture)) + ";\n}\n";
				// A client script block is emitted near the top of the form, so the handler is in
				// place before later scripts can fail. It calls getInstance() only when an error
				// occurs, by which time the ExceptionManager script reference has loaded.
				ScriptManager.RegisterClientScriptBlock(this, GetType(), "unhandledError", generatedScript, true);
			}
		}

		private void GenerateListenersCreateScript()
		{
			StringBuilder generatedScript = new StringBuilder();

			foreach (BaseListener listener in Listeners)
			{
				// Reading CreateScript can throw (see WebServiceListener) when a listener is
				// misconfigured, which stops PreRender.
				generatedScript.AppendFormat(CultureInfo.CurrentCulture, "{0}\n", listener.CreateScript);
			}

			if (generatedScript.Length > 0)
			{
				// An empty builder means there are no listeners, and no empty startup block is
				// emitted.
				ScriptManager.RegisterStartupScript(this, GetType(), "listeners", generatedScript.ToString(), true);
			}
		}

		private void GenerateUpdatePanelErrorScript()
		{
			// Without partial rendering, PageRequestManager never raises endRequest, so the
			// handler is not registered.
			if (HandleUpdatePanelException && ScriptManager.GetCurrent(Page).EnablePartialRendering)
			{
				// The endRequest handler runs after every partial postback, successful or not. A
				// null error means success, so nothing is published. set_errorHandled(true) stops
				// the default error alert, so it gets the inverse of ShowUpdatePanelException.
				string generatedScript = "Sys.WebForms.PageRequestManager.getInstance().add_endRequest(AjaxLoggingHandleUpdatePanelError)\nfunction AjaxLoggingHandleUpdatePanelError(sender, args)\n{\n\tvar e = args.get_error();\n\tif (e != null)\n\t{\n\t\tAjax.Logging.ExceptionManager.getInstance().publishException(" + UpdatePanelExceptionCode.ToString(CultureInfo.CurrentCulture) + ", e);\n\t\targs.set_errorHandled(" + ((!ShowUpdatePanelException).ToString(CultureInfo.InvariantCulture).ToLower(CultureInfo.InvariantCulture)) + ");\n\t}\n}\n";

				// A startup script runs after the script references have loaded, which the
				// PageRequestManager and ExceptionManager calls need.
				ScriptManager.RegisterStartupScript(this, GetType(), "updatePanelError", generatedScript, true);
			}
		}
	}
}
