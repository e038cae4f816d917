// Stand-in for Fabric Answers (Fabric.Answers): each call is logged and kept in Answers.Logged as
// the call's name, the event name and its attributes.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric.Answers
{
    public class AnswersEvent
    {
        public string Method;
        public string Name;
        public Dictionary<string, object> Attributes;
    }

    public static class Answers
    {
        public static readonly List<AnswersEvent> Logged = new List<AnswersEvent>();

        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null)
        {
            Record("LogCustom", eventName, customAttributes);
        }

        public static void LogLevelStart(string level, Dictionary<string, object> customAttributes = null)
        {
            Record("LogLevelStart", level, customAttributes);
        }

        public static void LogLevelEnd(string level, double? score = null, bool? success = null, Dictionary<string, object> customAttributes = null)
        {
            Dictionary<string, object> all = With(customAttributes);
            all["score"] = score;
            all["success"] = success;
            Record("LogLevelEnd", level, all);
        }

        public static void LogPurchase(decimal? price = null, string currency = null, bool? success = null, string itemName = null,
            string itemType = null, string itemId = null, Dictionary<string, object> customAttributes = null)
        {
            Dictionary<string, object> all = With(customAttributes);
            all["price"] = price;
            all["currency"] = currency;
            all["success"] = success;
            all["itemType"] = itemType;
            all["itemId"] = itemId;
            Record("LogPurchase", itemName, all);
        }

        public static void LogLogin(string method = null, bool? success = null, Dictionary<string, object> customAttributes = null)
        {
            Dictionary<string, object> all = With(customAttributes);
            all["success"] = success;
            Record("LogLogin", method, all);
        }

        static Dictionary<string, object> With(Dictionary<string, object> attributes)
        {
            return attributes == null ? new Dictionary<string, object>() : new Dictionary<string, object>(attributes);
        }

        static void Record(string method, string name, Dictionary<string, object> attributes)
        {
            AnswersEvent logged = new AnswersEvent();
            logged.Method = method;
            logged.Name = name;
            logged.Attributes = attributes ?? new Dictionary<string, object>();
            Logged.Add(logged);
            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, object> pair in logged.Attributes) pairs.Add(pair.Key + "=" + pair.Value);
            Debug.Log("Answers." + method + ": " + name + " {" + string.Join(", ", pairs.ToArray()) + "}");
        }
    }
}
