/*
 * Holds the Inspector-editable texts and address for a contact section: button, title and body
 * texts plus the email recipient, subject and body template. Each value is a serialized private
 * field exposed through a read-only property, and VersionText reads Application.version on every
 * access instead of storing it. Validate checks the stored values together.
 */
using Fenlera;
using UnityEngine;

namespace JalveLix
{
    [System.Serializable]
    public class SelnoDexContactSettings
    {
        [SerializeField] 
        private string _contactElementButtonText = "Send email";
        public string ContactElementButtonText
        {
            get { return _contactElementButtonText; }
        }
        
        [SerializeField] 
        private string _contactElementTitleText = "Contact us";
        public string ContactElementTitleText
        {
            get { return _contactElementTitleText; }
        }

        [TextArea]
        [SerializeField] 
        private string _contactElementBodyText = "If you could not find a solution using our Help Center, feel free to contact us using the options below.";
        public string ContactElementBodyText
        {
            get { return _contactElementBodyText; }
        }
        
        [SerializeField] 
        private string _customerServiceEmail = "support@studio.example";
        public string CustomerServiceEmail
        {
            get { return _customerServiceEmail; }
        }
        
        [SerializeField] 
        private string _subjectText = "Support request";
        public string SubjectText
        {
            get { return _subjectText; }
        }

        [SerializeField] [TextArea]
        private string _bodyText = "Please, describe your request below:\n(type here):";
        public string BodyText
        {
            get { return _bodyText; }
        }
        
        /// <summary>
        /// Not serialized, so it cannot be edited in the Inspector and reports the running build's
        /// version.
        /// </summary>
        public string VersionText
        {
            get { return Application.version; }
        }

        /// <summary>
        /// Uses &amp;= rather than returning early so every check runs; the result is true only
        /// when the email passes IsValidEmail and IsNullOrEmpty is false for all five texts.
        /// </summary>
        public bool Validate()
        {
            bool success = true;
            success &= CustomerServiceEmail.IsValidEmail();

            success &= !ContactElementButtonText.IsNullOrEmpty();
            success &= !ContactElementTitleText.IsNullOrEmpty();
            success &= !ContactElementBodyText.IsNullOrEmpty();
            success &= !SubjectText.IsNullOrEmpty();
            success &= !BodyText.IsNullOrEmpty();

            return success;
        }
    }
}
