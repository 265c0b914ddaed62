/*
 * Holds a creator's contact details as public string fields, each starting as an empty string
 * rather than null, with no behavior of its own.
 */
namespace PhotoMidTier
{
	class CreatorContactInfo
	{
        public string CreatorsAddress = "";
		public string CreatorsCity = "";
		public string CreatorsStateProvince = "";
		public string CreatorsPostalCode = "";
		public string CreatorsCountry = "";
		public string CreatorsPhones = "";
		public string CreatorsEmails = "";
		public string CreatorsWebsites = "";

		public CreatorContactInfo()
		{

		} //constructor

	} // CreatorContactInfo
}
