/*
 * Static slots holding one article's link, title and site.
 */
namespace PersonalFinance
{
    public static class StaticData
    {
        public static string FavoriteUrl { get; set; }

        public static string FavoriteTitle { get; set; }

        public static string FavoriteSite { get; set; }
    }
}
