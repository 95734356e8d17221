// Stand-in for the analytics SDK (GA): events are logged, nothing is sent.
using System.Globalization;
using UnityEngine;

public static class GA
{
    public static readonly Api API = new Api();

    public class Api
    {
        public readonly DesignEvents Design = new DesignEvents();
        public readonly BusinessEvents Business = new BusinessEvents();
    }

    public class DesignEvents
    {
        public void NewEvent(string eventName) { Engine.Log("analytics " + eventName); }
        public void NewEvent(string eventName, float value) { Engine.Log("analytics " + eventName + " " + value.ToString(CultureInfo.InvariantCulture)); }
        /// <summary>
        /// Ignores the position here; the GameAnalytics SDK sends it with the event.
        /// </summary>
        public void NewEvent(string eventName, float value, Vector3 position) { NewEvent(eventName, value); }
    }

    public class BusinessEvents
    {
        public void NewEvent(string eventName, string currency, int amount) { Engine.Log("analytics " + eventName + " " + amount + " " + currency); }
    }
}
