namespace Assets.Code
{
    /// <summary>
    /// The titles a society gives its people.
    /// </summary>
    public class CivProfile
    {
        public string[] rankNames;
        public string[] rankNamesF;
        public string merchantTitle = "Merchant";
        public string merchantTitleF = "Merchant";

        public CivProfile(Society soc)
        {
            rankNames = soc.rankNames;
            rankNamesF = soc.rankNamesF;
        }
    }
}
