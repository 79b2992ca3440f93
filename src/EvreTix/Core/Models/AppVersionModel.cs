namespace EvreTix.Core.Models
{
    /// <summary>
    /// The app versions in settings (AppVersion); an older install is refused when its force flag is set.
    /// </summary>
    public class AppVersionModel
    {
        public int shop_number { get; set; }
        public int shop_number_web { get; set; }
        public bool shop_force { get; set; }
        public bool shop_force_web { get; set; }
    }
}
