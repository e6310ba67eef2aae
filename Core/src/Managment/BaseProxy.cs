/*
 * A property-grid object with a read-only title and description. Attributes supply localized name
 * and category keys, a NillIndication indication type, and an order of Title first and Description
 * second within the same group.
 */
namespace Core.Managment
{
	using System.ComponentModel;

	using Core.Attributes;

	using Localization.Attributes;

	public class BaseProxy
	{
		[ReadOnly(true)]
		[ManagmentItemIndicationType(typeof(NillIndication))]
		[DisplayNameLoc("@+proxyID750")]
		[CategoryLoc("@+BSheSRelayGroupManagmentID761")]
		[GroupPropertyOrder(1)]
		[PropertyOrder(1)]
		public string Title { get; set; }

		/// <summary>
		/// The display name reuses the category key, so Description is shown under the same
		/// localized text as its category.
		/// </summary>
		[ReadOnly(true)]
		[ManagmentItemIndicationType(typeof(NillIndication))]
		[DisplayNameLoc("@+BSheSRelayGroupManagmentID761")]
		[CategoryLoc("@+BSheSRelayGroupManagmentID761")]
		[GroupPropertyOrder(1)]
		[PropertyOrder(2)]
		public string Description
    	{
    		get { return this.description; }
    		set { this.description = value; }
    	}
        private string description;
	}
}
