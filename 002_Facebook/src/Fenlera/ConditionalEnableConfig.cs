/*
 * These classes decide whether a feature is enabled, when a local notification fires and when a
 * retry may run, from JSON read by Newtonsoft. ConditionRegistry uses reflection the first time it
 * is asked: it scans the game assemblies for classes marked with ConditionIdentifierStubAttribute
 * and keeps one instance per identifier. ConditionConfig looks up its identifier there and asks
 * that evaluator for the answer. EnableConfig joins a flat condition list with AND, or a list of
 * groups with OR of ANDs. LocalNotificationConfig and RetryConfig parse their mode text into enums
 * on first use and build times from TimeSpanConfig. RetryConfig keeps its state per id in
 * PlayerPrefs.
 */
using System;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Fenlera {
    public static class ConditionRegistry
    {
        /// <summary>
        /// Stays false until SetUp has run once, so the reflection scan happens on the first lookup
        /// and is then skipped.
        /// </summary>
        private static bool s_initialised = false; 
        /// <summary>
        /// Maps each identifier to one shared evaluator instance. If two classes declare the same
        /// identifier, the one scanned later overwrites the earlier one.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, IConditionEvaluator> s_registeredStubs = new System.Collections.Generic.Dictionary<string, IConditionEvaluator>();
        private static System.Collections.Generic.List<string> s_registeredStubNames = new System.Collections.Generic.List<string>();
        
        /// <summary>
        /// This is a substring match, so assemblies such as "Assembly-CSharp-firstpass" also count
        /// as game assemblies.
        /// </summary>
        static bool IsGameAssembly(System.Reflection.Assembly assembly) {
            return assembly.FullName.Contains("Assembly-CSharp");
        }
        private static void SetUp() {
            System.Reflection.Assembly[] assembliesToCheck = AppDomain.CurrentDomain.GetAssemblies();
            foreach (var assembly in System.Array.FindAll(assembliesToCheck, assembly => IsGameAssembly(assembly))) {
                System.Type[] types;
                try {
                    types = assembly.GetTypes();
                } catch (System.Reflection.ReflectionTypeLoadException e) {
                    // The types that failed to load are null entries here.
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (Type type in types)
                {
                    // Passing inherit=false means a subclass does not pick up an identifier from
                    // an attribute on its base class.
                    foreach (ConditionIdentifierStubAttribute stub in type.GetCustomAttributes(typeof(ConditionIdentifierStubAttribute), false))
                    {
                        // The type needs a public parameterless constructor, or Activator throws.
                        // The `as` cast stores null for a type that is not an IConditionEvaluator,
                        // and that null later makes ConditionConfig report the condition as not
                        // met.
                        s_registeredStubs[stub.GetIdentifier()] = Activator.CreateInstance(type) as IConditionEvaluator;
                        s_registeredStubNames.Add(stub.GetIdentifier());
                    }
                }
            }
            // Sorting puts the names, duplicates included, in a fixed alphabetical order.
            s_registeredStubNames.Sort();
            s_initialised = true;
        }

        /// <summary>
        /// Returns null for an identifier that is not registered. A null code throws from
        /// Dictionary.TryGetValue.
        /// </summary>
        public static IConditionEvaluator GetConditionEvaluator(string eligibilityCode) {
            IConditionEvaluator result = null;
            if (!s_initialised) {
                SetUp();
            }
            s_registeredStubs.TryGetValue(eligibilityCode, out result);
            return result;
        }
    }

    [ConditionIdentifierStub("IsFacebookConnected")]
    public class IsFacebookConnectedCondition : IConditionEvaluator
    {
        /// <summary>
        /// The operator is ignored here. The value goes through Convert.ToBoolean, so both JSON
        /// true and the text "true" work. For example, a value of false is met only while logged
        /// out.
        /// </summary>
        public bool Evaluate(string operatr, object value)
        {
            return FacebookHelper.IsLoggedIn == Convert.ToBoolean(value);
        }
    }

    [ConditionIdentifierStub("IsOnline")]
    public class IsOnlineCondition : IConditionEvaluator
    {
        public bool Evaluate(string operatr, object value)
        {
            // Works the same way: the operator is ignored, and the condition is met when the
            // online state equals the value.
            return ConnectivityHelper.HasInternetConnection == Convert.ToBoolean(value);
        }
    }
    
    /// <summary>
    /// OptIn means only the fields marked with JsonProperty are read from JSON.
    /// </summary>
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
	public class ConditionConfig
	{
        [JsonProperty("Identifier")] private readonly string _identifierStr;
        [JsonProperty("Operator")] private readonly string _operator;
        [JsonProperty("Value")] private readonly object _value;

        /// <summary>
        /// An unknown identifier, or one whose class is not an evaluator, counts as not met rather
        /// than throwing.
        /// </summary>
        public bool HasMetCondition()
        {
            var conditionEvaluator = ConditionRegistry.GetConditionEvaluator(_identifierStr);
            return conditionEvaluator != null && conditionEvaluator.Evaluate(_operator, _value);
        }

        public override string ToString()
        {
            return $"Indentifier: {_identifierStr}, Operator: {_operator}, Value: {_value}";
        }
    }
    
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class ConditionGroupConfig
    {
        [JsonProperty("Conditions")] private readonly ConditionConfig[] _conditions;

        public bool HasMetConditions()
        {
            // The non-short-circuiting & evaluates every condition and then ANDs the results. An
            // empty array gives true.
            return _conditions.Aggregate(true, (current, condition) => current & condition.HasMetCondition());
        }
    }

    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
	public class EnableConfig
	{
        [JsonProperty("Enabled")] 
        private readonly bool _enabled;

        [JsonIgnore]
        public bool Enabled
        {
            get { return _enabled; }
        }

        [JsonProperty("Conditions")] 
        private readonly ConditionConfig[] _conditions;

        [JsonIgnore]
        public ConditionConfig[] Conditions
        {
            get
            {
                return _conditions;
            }
        }

        [JsonProperty("ConditionGroup")] private readonly ConditionGroupConfig[] _conditionGroup;

        [JsonIgnore]
        public ConditionGroupConfig[] ConditionGroup
        {
            get
            {
                return _conditionGroup;
            }
        }
        
        public bool HasConditons
        {
            get
            {
                // True as soon as either array is present, even when it is empty.
                return Conditions != null || ConditionGroup != null;
            }
        }

        public bool HasMetConditions
        {
            get
            {
                // A flat list wins: when both Conditions and ConditionGroup are set, the groups
                // are never evaluated.
                if (Conditions != null)
                {
                    return EvaluateConditions();
                }

                if (ConditionGroup != null)
                {
                    return EvaluateConditionGroup();
                }
                return false;
            }
        }

        private bool EvaluateConditions()
        {
            // AND over the whole list; for example, [A, B] is met only when both A and B are met.
            return Conditions.Aggregate(true, (current, condition) => current & condition.HasMetCondition());
        }
        
        private bool EvaluateConditionGroup()
        {
            // OR over the groups, each group being an AND of its own conditions. For example,
            // groups [[A, B], [C]] are met when (A and B) or C holds. An empty group array gives
            // false.
            return ConditionGroup.Aggregate(false, (current, condition) => current | condition.HasMetConditions());
        }

        public bool IsEnabledAndHasMetConditions
        {
            get
            {
                // Disabled always gives false. Enabled with no condition arrays gives true without
                // evaluating anything.
                if (Enabled)
                {
                    if (HasConditons)
                    {
                        return HasMetConditions;
                    } 
                    return true;
                } 
                return false;
            }
        }
    }

    /// <summary>
    /// Adds a MinuteDelay read from JSON to the enable rules. It is 0 when the key is absent.
    /// </summary>
    [Serializable]
    public class EnableDelayConfig : EnableConfig
    {
        [JsonProperty("MinuteDelay")]
        private int m_minuteDelay;

        [JsonIgnore]
        public int MinuteDelay
        {
            get { return m_minuteDelay; }
        }
    }

    public class LocalNotificationConfig
    {
        public enum OffsetMode
        {
            Undefined,
            Midnight,
            AppClose,
        }
        
        /// <summary>
        /// Caches the parsed mode; it stays null until FireOffsetMode is first read, so the string
        /// is parsed once.
        /// </summary>
        private OffsetMode? m_fireOffetMode;

        [JsonProperty("FireOffsetMode")]
        private string m_fireOffsetModeStr;

        private OffsetMode FireOffsetMode
        {
            get
            {
                if (!m_fireOffetMode.HasValue)
                {
                    // Parsing ignores case, and missing or unknown text becomes Undefined.
                    m_fireOffetMode = EnumHelper.EnumFromString<OffsetMode>(m_fireOffsetModeStr, OffsetMode.Undefined);
                }
                return m_fireOffetMode.Value;
            }
        }

        [JsonProperty("Enabled")]
        private EnableConfig m_enabled;

        [JsonProperty("FireOffset")]
        private TimeSpanConfig m_fireOffset;

        public bool IsEnabled
        {
            get
            {
                // An undefined mode logs an error and disables the notification before any
                // condition is evaluated.
                if (FireOffsetMode == OffsetMode.Undefined)
                {
                    Debug.LogError("[LocalNotificationConfig] FireOffsetMode is not set to a valid value");
                    return false;
                }

                // Needs an enable config that passes its conditions and a fire offset. GetFireDate
                // relies on that offset.
                return m_enabled != null && m_enabled.IsEnabledAndHasMetConditions && m_fireOffset != null;
            }
        }

        /// <summary>
        /// Call this only when IsEnabled is true, because the Midnight and AppClose cases read
        /// m_fireOffset.
        /// </summary>
        public DateTime GetFireDate()
        {
            switch (FireOffsetMode)
            {
                case OffsetMode.Midnight:
                    // Midnight counts the offset from the start of tomorrow in local time. For
                    // example, Hours 9 gives 09:00 tomorrow.
                    return DateTime.Today.AddDays(1).Add(m_fireOffset.ToTimeSpan());
                case OffsetMode.AppClose:
                    // AppClose counts from the moment of the call. For example, Minutes 30 gives
                    // half an hour from now.
                    return DateTime.Now.Add(m_fireOffset.ToTimeSpan());
                default:
                    return DateTime.Now;    
            }
        }
    }

    /// <summary>
    /// Each id keeps two PlayerPrefs entries: "&lt;id&gt;Retry" holds the time of the last
    /// scheduling as invariant text, and "&lt;id&gt;RetryInterval" holds a count that starts at -1
    /// before the first scheduling. Callers check IsTimeToRetry before an attempt and call
    /// ScheduleNextRetryTime after it.
    /// </summary>
    public class RetryConfig
    {
        public enum RetryType
        {
            Custom,
            Recurring,
        }

        private RetryType? m_type;

        [JsonProperty("Type")]
        private string m_typeStr;

        private RetryType Type
        {
            get
            {
                if (!m_type.HasValue)
                {
                    // Parsing ignores case, and unknown or missing text falls back to Custom.
                    m_type = EnumHelper.EnumFromString<RetryType>(m_typeStr, RetryType.Custom);
                }
                return m_type.Value;
            }
        }

        [JsonProperty("Intervals")]
        private TimeSpanConfig[] m_intervals;

        [JsonProperty("MaxRetries")]
        private int m_maxRetries;

        public bool IsTimeToRetry(string id)
        {
            switch (Type)
            {
                case RetryType.Custom: return IsTimeToRetryLimited(id);
                case RetryType.Recurring: return IsTimeToRetryRecurring(id);
                default: return false;
            }
        }

        /// <summary>
        /// With Custom, each retry waits for its own interval. For example, with intervals [1m,
        /// 5m]: before any scheduling the index is -1, so a retry is allowed at once. After one
        /// scheduling the index is 0 and the wait is 1m. After two it is 1 and the wait is 5m.
        /// After three it is 2, past the end of the array, so retries stop.
        /// </summary>
        private bool IsTimeToRetryLimited(string id)
        {
            var intervalIndex = GetIntervalIndex(id);
            // No delay
            if (intervalIndex == -1)
            {
                return true;
            }

            // Delay at intervalIndex
            if (intervalIndex >= 0 && intervalIndex < m_intervals.Length)
            {
                return HasExceededTimeAtInterval(id, intervalIndex);
            }

            return false;
        }

        /// <summary>
        /// With Recurring, every retry waits m_intervals[0] and the count is capped. For example,
        /// with MaxRetries 3, indices 0, 1 and 2 wait, and index 3 returns false for good.
        /// </summary>
        private bool IsTimeToRetryRecurring(string id)
        {
            var intervalIndex = GetIntervalIndex(id);

            // No delay
            if (intervalIndex == -1)
            {
                return true;
            }

            // Max retries
            if (intervalIndex >= m_maxRetries)
            {
                return false;
            }

            // Needs at least one interval configured.
            return HasExceededTimeAtInterval(id, 0);
        }

        private bool HasExceededTimeAtInterval(string id, int interval)
        {
            // A default DateTime is DateTime.MinValue. With no stored key, the comparison below is
            // true, so a retry is allowed.
            var nextRetryTime = new DateTime();
            var key = GetKey(id);
            if (PlayerPrefs.HasKey(key))
            {
                var storedTime = PlayerPrefs.GetString(key);
                // Round-trips the text written by ScheduleNextRetryTime using the invariant culture
                // on both sides, so a change of device locale reads the same time. Text that does
                // not parse counts as no stored time.
                DateTime.TryParse(storedTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out nextRetryTime);
                // If parsing fails, the interval is added to MinValue, which still lies in the
                // past.
                nextRetryTime = nextRetryTime.Add(m_intervals[interval].ToTimeSpan());
            }
            return DateTime.Now >= nextRetryTime;
        }

        private int GetIntervalIndex(string id)
        {
            return PlayerPrefs.GetInt(GetIntervalKey(id), -1);
        }

        public void ScheduleNextRetryTime(string id)
        {
            // Stores the current local time. Entries for different ids stay apart only as long as
            // no id plus "Retry" spells another id's key.
            PlayerPrefs.SetString(GetKey(id), DateTime.Now.ToString(CultureInfo.InvariantCulture));

            var currentInterval = GetIntervalIndex(id);
            // The prefix increment stores the next index, so the first call moves the count from
            // -1 to 0.
            PlayerPrefs.SetInt(GetIntervalKey(id), ++currentInterval);
        }

        private string GetKey(string id)
        {
            return id + "Retry";
        }

        private string GetIntervalKey(string id)
        {
            return GetKey(id) + "Interval";
        }
    }

    /// <summary>
    /// Each part of the span may be left out of the JSON and then counts as 0. For example,
    /// {"Hours":1,"Minutes":30} becomes 01:30:00.
    /// </summary>
    public class TimeSpanConfig
    {
        [JsonProperty("Days")] private int? m_days;
        [JsonProperty("Hours")] private int? m_hours;
        [JsonProperty("Minutes")] private int? m_minutes;
        [JsonProperty("Seconds")] private int? m_seconds;

        [JsonIgnore]
        public int Days
        {
            get { return m_days.HasValue ? m_days.Value : 0; }
        }

        [JsonIgnore]
        public int Hours
        {
            get { return m_hours.HasValue ? m_hours.Value : 0; }
        }

        [JsonIgnore]
        public int Minutes
        {
            get { return m_minutes.HasValue ? m_minutes.Value : 0; }
        }

        [JsonIgnore]
        public int Seconds
        {
            get { return m_seconds.HasValue ? m_seconds.Value : 0; }
        }

        public TimeSpan ToTimeSpan()
        {
            // TimeSpan adds up all the parts, so values beyond their usual range carry over. For
            // example, Minutes 90 becomes 01:30:00.
            return new TimeSpan(Days, Hours, Minutes, Seconds);
        }

        public override string ToString()
        {
            return ToTimeSpan().ToString();
        }
    }
}
