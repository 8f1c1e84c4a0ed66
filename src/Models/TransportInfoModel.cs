namespace KransdarTransport.Models
{
    /// <summary>
    /// Firestore document of one vehicle: its photo and its features.
    /// </summary>
    public class TransportInfoModel
    {
        public string Number { get; set; }
        public string Type { get; set; }
        public string Photo { get; set; }
        public bool IsWifi { get; set; }
        public bool IsConditioner { get; set; }
        public bool IsDouble { get; set; }
        public bool IsHeater { get; set; }
        public bool IsLowEnter { get; set; }
    }
}
