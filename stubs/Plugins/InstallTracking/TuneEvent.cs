// Stands in for install tracking: one tracked event with its attributes.
namespace TuneSDK
{
    /// <summary>
    /// A tracked event: its name and the attributes that are set (level, revenue, currency).
    /// </summary>
    public class TuneEvent
    {
        public string name;
        public int? level;
        public double? revenue;
        public string currencyCode;

        public TuneEvent()
        {
        }

        public TuneEvent(string name)
        {
            this.name = name;
        }
    }
}
