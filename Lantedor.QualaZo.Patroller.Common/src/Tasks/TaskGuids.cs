/*
 * Holds the fixed identifiers of the tasks the patrol application can open, in the Patroller
 * nested class and at the outer level. A Guid cannot be a const or an attribute argument, so each
 * identifier is kept twice: as a const string usable in attributes and switch cases, and as a
 * static readonly Guid parsed from that string for runtime comparison with values such as
 * TaskDescriptorBase.Identifier. All fields are built in the static initializer on first use, so
 * one malformed string would make every member throw TypeInitializationException.
 */
using System;
namespace Lantedor.QualaZo.Patroller.Common.Tasks
{
	/// <summary>
	/// Identifiers not inside Patroller, namely Layout, Monitoring and Remoting, are reached
	/// directly as TaskGuids.Layout and so on.
	/// </summary>
	public static class TaskGuids
	{
		/// <summary>
		/// Each pair here is a string constant followed by the Guid parsed from it; a new task
		/// needs both, with the same digits.
		/// </summary>
		public static class Patroller
		{
			/// <summary>
			/// The Guid(string) constructor accepts the braced form used throughout, so the braces
			/// are not part of the parsed value.
			/// </summary>
			public const string AcceptReasonsString = "{B1AE9B56-12CB-400E-ACD4-22552D788C0C}";

			/// <summary>
			/// Parsed from the constant above, so comparing Guid values and comparing parsed
			/// strings give the same result.
			/// </summary>
			public static readonly Guid AcceptReasons = new Guid(AcceptReasonsString);

			public const string CameraSelectionString = "{39A04C09-9255-4DC8-A256-921380FEEA10}";

			public static readonly Guid CameraSelection = new Guid(CameraSelectionString);

			public const string ChangePasswordString = "{81576325-E552-4653-8DBC-D5B90F050EEC}";

			public static readonly Guid ChangePassword = new Guid(ChangePasswordString);

			public const string CurbSenseCitySelectionString = "{04B580E4-EF1E-4545-8307-5F5227F8B412}";

			public static readonly Guid CurbSenseCitySelection = new Guid(CurbSenseCitySelectionString);

			/// <summary>
			/// ConfirmDeleteReads and ConfirmDeleteRead differ by one hex digit only, so they must
			/// be copied exactly or the two tasks become indistinguishable.
			/// </summary>
			public const string ConfirmDeleteReadsString = "{D6EA507B-F84E-4AF3-A6BA-7C82DDD971B8}";

			public static readonly Guid ConfirmDeleteReads = new Guid(ConfirmDeleteReadsString);

			public const string ConfirmDeleteReadString = "{D6EA507A-F84E-4AF3-A6BA-7C82DDD971B8}";

			public static readonly Guid ConfirmDeleteRead = new Guid(ConfirmDeleteReadString);

			/// <summary>
			/// Identifiers are not sorted or grouped by value; lookups go by field name, so order
			/// here carries no meaning.
			/// </summary>
			public const string EditPlatesString = "{C5E53A8C-C9CD-4B29-8F33-DBD3C3736AD5}";

			public static readonly Guid EditPlates = new Guid(EditPlatesString);

			public const string EnforcedHitAttributeString = "{3080F3B9-B9F7-4DC8-8C2B-2C196ACD4633}";

			public static readonly Guid EnforcedHitAttribute = new Guid(EnforcedHitAttributeString);

			public const string InfoString = "{8EB98FBD-2226-4C9E-B86F-F1516D6DB087}";

			public static readonly Guid Info = new Guid(InfoString);

			public const string LiveFeedsString = "{A9F10E4D-40BF-4070-B63D-D468CBAF9907}";

			public static readonly Guid LiveFeeds = new Guid(LiveFeedsString);

			public const string LoginString = "{C66DABA0-7991-43A7-AEE6-DBA501591523}";

			public static readonly Guid Login = new Guid(LoginString);

			public const string ManualCaptureString = "{AA0FAEC5-A9D7-4E73-865C-AED77EC22A31}";

			public static readonly Guid ManualCapture = new Guid(ManualCaptureString);

			public const string MessageNotificationString = "{3127B085-B54A-4706-A43C-E98FB4F74383}";

			public static readonly Guid MessageNotification = new Guid(MessageNotificationString);

			public const string NewWantedManagementString = "{C7C75FB4-66AB-4239-898B-2B3AC3B74ACA}";

			public static readonly Guid NewWantedManagement = new Guid(NewWantedManagementString);

			public const string NewWantedString = "{7F62DE8A-2CA4-431C-9052-D709362AD121}";

			public static readonly Guid NewWanted = new Guid(NewWantedString);

			public const string ImportPlateListString = "{D9E264F7-CED6-4867-8CCC-2CE63578A19A}";

			public static readonly Guid ImportPlateList = new Guid(ImportPlateListString);

			/// <summary>
			/// NextMLPILocation and PreviousMLPILocation are separate identifiers; nothing in this
			/// class links one to the other.
			/// </summary>
			public const string NextMLPILocationString = "{524E33E8-92CE-432E-88F4-3F7FEEF4D99E}";

			public static readonly Guid NextMLPILocation = new Guid(NextMLPILocationString);

			public const string OffloadString = "{EA034A9A-BF05-45DF-9025-524408FD9DDB}";

			public static readonly Guid Offload = new Guid(OffloadString);

			public const string PastReadMatchingString = "{259D7BF2-EF03-41F1-A67C-FB578A95CF20}";

			public static readonly Guid PastReadMatching = new Guid(PastReadMatchingString);

			public const string PatrollerSettingsString = "{EDE27127-6FB6-4B86-9363-8B03D352512D}";

			public static readonly Guid PatrollerSettings = new Guid(PatrollerSettingsString);

			public const string PlateListsString = "{B84B76D4-5081-407D-9033-5EE24CDD9DBA}";

			public static readonly Guid PlateLists = new Guid(PlateListsString);

			public const string PreviousMLPILocationString = "{7F92728E-0042-4421-AEBF-24BE24EEAE12}";

			public static readonly Guid PreviousMLPILocation = new Guid(PreviousMLPILocationString);

			public const string QuitString = "{53356B3D-FF3F-43C5-9555-C22E97EA7B77}";

			public static readonly Guid Quit = new Guid(QuitString);

			public const string RejectReasonsString = "{7CC5B45E-E01B-4076-A541-3A710386F8C9}";

			public static readonly Guid RejectReasons = new Guid(RejectReasonsString);

			/// <summary>
			/// Rollback and SharpRollback have unrelated Guids despite the shared word in their
			/// names.
			/// </summary>
			public const string RollbackString = "{EEAE3177-7223-46A8-AC59-6939B0538F62}";

			public static readonly Guid Rollback = new Guid(RollbackString);

			public const string PlateLinkLoginString = "{7082B728-288B-4502-9319-CB0DD1F06A17}";

			public static readonly Guid PlateLinkLogin = new Guid(PlateLinkLoginString);

			public const string CurbSenseLogOnString = "{9E87C7C2-9CBA-4C0B-A252-659B23FA1F3C}";

			public static readonly Guid CurbSenseLogOn = new Guid(CurbSenseLogOnString);

			public const string SearchReviewsString = "{31B2ACF5-B0F9-4B70-A76A-CD9A6EF0FAF5}";

			public static readonly Guid SearchReviews = new Guid(SearchReviewsString);

			public const string SetCurrentMLPIString = "{98BE0783-DC3B-4076-A8C4-8DAA4FBAD95D}";

			public static readonly Guid SetCurrentMLPI = new Guid(SetCurrentMLPIString);

			public const string SetCurrentPermitString = "{7498C9D7-FCA2-4F28-B7E7-5641541539F9}";

			public static readonly Guid SetCurrentPermit = new Guid(SetCurrentPermitString);

			public const string SetActiveHotlistsString = "{A0B1F583-1B2A-4F46-99B0-42392DC32CBE}";

			public static readonly Guid SetActiveHotlists = new Guid(SetActiveHotlistsString);

			public const string SetCurrentSharedPermitString = "{C5080DA2-7726-4F1E-85A2-581876EC925D}";

			public static readonly Guid SetCurrentSharedPermit = new Guid(SetCurrentSharedPermitString);

			public const string SetCurrentZoneString = "{5F78AC02-071D-4A3A-8D21-12BF3FF88955}";

			public static readonly Guid SetCurrentZone = new Guid(SetCurrentZoneString);

			public const string SharpRollbackString = "{BA2F058F-9D3D-4483-8C55-1FAEB7F97016}";

			public static readonly Guid SharpRollback = new Guid(SharpRollbackString);

			public const string TireImageEditorString = "{D7445B16-0140-4411-8DFF-468AD557147E}";

			public static readonly Guid TireImageEditor = new Guid(TireImageEditorString);

			/// <summary>
			/// TireImageEditor and TireImageViewer are two distinct tasks with their own
			/// identifiers.
			/// </summary>
			public const string TireImageViewerString = "{7F82EE6A-6B73-41BF-9DD5-2A8DB02137B6}";

			public static readonly Guid TireImageViewer = new Guid(TireImageViewerString);

			public const string TooManyReadsWarningString = "{551E6CB4-C232-41EB-8B2D-F3BC5BCD15C2}";

			public static readonly Guid TooManyReadsWarning = new Guid(TooManyReadsWarningString);

			public const string UpdateString = "{97A05F40-B738-4F46-8730-6FEFCDFB6BC1}";

			public static readonly Guid Update = new Guid(UpdateString);

			/// <summary>
			/// Last identifier of the Patroller group; identifiers added after the closing brace
			/// belong to the outer class instead.
			/// </summary>
			public const string UpdateResultsString = "{F3B1DAFD-599D-4C87-9F4B-72B0277F7307}";

			public static readonly Guid UpdateResults = new Guid(UpdateResultsString);
		}

		public const string LayoutString = "{C878AC1B-F895-48D4-8BD5-02EACD2AE07E}";

		public static readonly Guid Layout = new Guid(LayoutString);

		/// <summary>
		/// Unlike the others this string has lower-case hex; the parsed Guid is case-insensitive,
		/// but the string constant itself would not equal an upper-case spelling in a plain string
		/// comparison.
		/// </summary>
		public const string MonitoringString = "{80EC6CEE-E9DE-4dd7-85A9-EF18003B4B8B}";

		public static readonly Guid Monitoring = new Guid(MonitoringString);

		public const string RemotingString = "{F473A646-A1A0-4D23-BCF2-98D1DC679237}";

		public static readonly Guid Remoting = new Guid(RemotingString);
	}
}
