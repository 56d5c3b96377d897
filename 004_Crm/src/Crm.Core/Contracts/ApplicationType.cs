namespace update.Crm.Core.Contracts;
/// <summary>
/// Defining the type of application
/// </summary>
public enum ApplicationType
{
	/// <summary>
	/// ConfigTool
	/// </summary>
	Configuration = 0,
	/// <summary>
	/// Crm Desktop
	/// </summary>
	Base = 1,
	/// <summary>
	/// The .Net Rebuilder
	/// </summary>
	Rebuild = 2,
	/// <summary>
	/// Import module 
	/// </summary>
	Import = 3,
	/// <summary>
	/// Rights tool
	/// </summary>
	Rights = 4,
	/// <summary>
	/// Deprecated
	/// </summary>
	Analysis = 5,
	/// <summary>
	/// Deprecated
	/// </summary>
	Communication = 6,
	/// <summary>
	/// Print interface
	/// </summary>
	Print = 7,
	/// <summary>
	/// Export interface
	/// </summary>
	Export = 8,
	/// <summary>
	/// Deprecated
	/// </summary>
	Maintainance = 9,
	/// <summary>
	/// Web center
	/// </summary>
	Web = 10,
	/// <summary>
	/// Deprected
	/// </summary>
	Xml = 11,
	/// <summary>
	/// Deprecated
	/// </summary>
	GroupwareXml = 12,
	/// <summary>
	/// Legacy template management interface
	/// </summary>
	TemplateManagement = 13,
	/// <summary>
	/// Legacy vertical
	/// </summary>
	PDA = 14,
	/// <summary>
	/// Obsolete (Not used anywhere anymore)
	/// </summary>
	Phone = 15,
	/// <summary>
	/// Legacy vertical
	/// </summary>
	Mobile = 16,
	/// <summary>
	/// Web services
	/// </summary>
	WebServices = 17,
	/// <summary>
	/// Crm Toolbar
	/// </summary>
	Toolbar = 18,
	/// <summary>
	/// Crm Touch
	/// </summary>
	Touch = 19,
	/// <summary>
	/// CTI Outlook Interface
	/// </summary>
	GwConnector = 20,
	/// <summary>
	/// Analytics
	/// </summary>
	Analytics = 21,
	/// <summary>
	/// Server process
	/// </summary>
	Server = 22,
	/// <summary>
	/// Used by Mobile Services to perform logins.
	/// </summary>
	MobileServices = 23,
	/// <summary>
	/// Not really an application, used internally by the ConfigTool
	/// </summary>
	CreateDb = 99
}
