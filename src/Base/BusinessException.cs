/*
 * Carries an error code and related details for a business-rule failure by keeping them as entries
 * in the inherited Exception.Data dictionary rather than in fields. Each string or list property
 * reads its own key and returns null when the key is absent, while the icon property falls back to
 * Error. Constructors only route their arguments through those property setters, optionally
 * handing a message and inner exception to the base. A lazily created list lets several such
 * exceptions be grouped under one.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CloudAuthentication.Base
{
    [Serializable]
    public class BusinessException : Exception
    {
        /// <summary>
        /// Backing list for BusinessExceptions; it stays null until the getter is first read.
        /// </summary>
        private IList<BusinessException> businessExceptions;

        public IList<BusinessException> BusinessExceptions
        {
            get
            {
                // Created on first access so the getter never returns null, and callers add to
                // this same list instance on every later read.
                if (businessExceptions == null)
                {
                    businessExceptions = new List<BusinessException>();
                }
                return businessExceptions;
            }
        }

        public ErrorIcon ErrorIcon
        {
            get
            {
                // The stored value is cast to byte before conversion, so whatever sits under this
                // key must unbox as a byte; with no key the icon reads as Error.
                if (Data.Contains("erroricon"))
                {
                    return ErrorLibary.GetErrorIconEnumValue((byte)Data["erroricon"]);
                }
                else
                    return ErrorIcon.Error;
            }
            set
            {
                // Overwrites the entry when the key exists and adds it otherwise, so after any set
                // the key is present.
                if (Data.Contains("erroricon"))
                {
                    Data["erroricon"] = ErrorLibary.GetErrorIconValue(value);
                }
                else
                    Data.Add("erroricon", ErrorLibary.GetErrorIconValue(value));
            }
        }

        public string ErrorCode
        {
            get
            {
                // Same pattern as the other string and list properties: a missing key reads as
                // null, and the stored object must be a string for the cast to succeed.
                if (Data.Contains("errorCode"))
                {
                    return (string)Data["errorCode"];
                }
                else
                    return null;
            }
            set
            {
                // Setting null on an existing key stores null, while setting null on a missing key
                // adds nothing, so both cases read back as null and only non-null values create
                // the key.
                if (Data.Contains("errorCode"))
                {
                    Data["errorCode"] = value;
                }
                else if (value != null)
                {
                    Data.Add("errorCode", value);
                }
            }
        }

        public string DetailMessage
        {
            get
            {
                if (Data.Contains("detailMessage"))
                {
                    return (string)Data["detailMessage"];
                }
                else
                    return null;
            }
            set
            {
                if (Data.Contains("detailMessage"))
                {
                    Data["detailMessage"] = value;
                }
                else if (value != null)
                {
                    Data.Add("detailMessage", value);
                }
            }
        }

        public string UserFieldName
        {
            get
            {
                if (Data.Contains("userFieldName"))
                {
                    return (string)Data["userFieldName"];
                }
                else
                    return null;
            }
            set
            {
                if (Data.Contains("userFieldName"))
                {
                    Data["userFieldName"] = value;
                }
                else if (value != null)
                {
                    Data.Add("userFieldName", value);
                }
            }
        }

        public string OperatingValue
        {
            get
            {
                if (Data.Contains("operatingValue"))
                {
                    return (string)Data["operatingValue"];
                }
                else
                    return null;
            }
            set
            {
                if (Data.Contains("operatingValue"))
                {
                    Data["operatingValue"] = value;
                }
                else if (value != null)
                {
                    Data.Add("operatingValue", value);
                }
            }
        }

        public IList<string> Variables
        {
            get
            {
                if (Data.Contains("variables"))
                {
                    // The stored object is cast to IList<string>, so it must be the list that was
                    // set here, not a copy of another type.
                    return (IList<string>)Data["variables"];
                }
                else
                    return null;
            }
            set
            {
                if (Data.Contains("variables"))
                {
                    Data["variables"] = value;
                }
                else if (value != null)
                {
                    Data.Add("variables", value);
                }
            }
        }

        /// <summary>
        /// With no arguments, ErrorCode and the other details read as null and ErrorIcon as Error.
        /// </summary>
        public BusinessException()
        {
        }

        public BusinessException(string errorCode)
        {
            ErrorCode = errorCode;
        }

        public BusinessException(string errorCode, string operatingValue)
        {
            ErrorCode = errorCode;
            OperatingValue = operatingValue;
        }

        /// <summary>
        /// Here the first string is the code and the second the message; the (message, errorCode,
        /// e) overload takes them in the opposite order.
        /// </summary>
        public BusinessException(string errorCode, string message, string detailMessage, Exception e)
            : base(message, e)
        {
            ErrorCode = errorCode;
            DetailMessage = detailMessage;
        }

        /// <summary>
        /// Sets no message or inner exception, so the base supplies its default message.
        /// </summary>
        public BusinessException(string errorCode, string detailMessage, string operatingValue, string userFieldName)
        {
            ErrorCode = errorCode;
            OperatingValue = operatingValue;
            UserFieldName = userFieldName;
            DetailMessage = detailMessage;
        }

        public BusinessException(string message, Exception e)
            : base(message, e)
        {
        }

        public BusinessException(string message, string errorCode, Exception e)
            : base(message, e)
        {
            ErrorCode = errorCode;
        }

        public BusinessException(string errorCode, string message, string detailMessage, Exception e, string userFieldName, string operatingValue)
            : base(message, e)
        {
            ErrorCode = errorCode;
            DetailMessage = detailMessage;
            UserFieldName = userFieldName;
            OperatingValue = operatingValue;
        }

        /// <summary>
        /// Adds nothing of its own, so the details come back only as far as the base restores Data.
        /// </summary>
        protected BusinessException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
