/*
 * Defines the XML-serializable shapes exchanged with the device. A success reply carries one of
 * six payload elements, and XmlSerializer records which one in a companion enum. An error reply
 * carries a numeric code and a cause. Each request class reports a fixed RequestChoiceType value,
 * and the two choice enums list the same six operations, so request kinds and reply kinds line up
 * by name.
 */
using BMS.Device.Tcp.Types;
#pragma warning disable 1591

namespace BMS.Device.Tcp.Responses {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute("success", AnonymousType=true)]
    public class SuccessResponse : ITcuResponse {
        /// <summary>
        /// Session is excluded from XML, so it is never read from or written to the wire and has to
        /// be assigned in code.
        /// </summary>
        [XmlIgnore]
        public string Session { get; set; }
        /// <summary>
        /// Each element name maps to one payload type. When reading, XmlSerializer sets
        /// ResponseType to the enum member named like the element it found. When writing, it picks
        /// the element name from ResponseType. For example, a state element yields a StateResponse
        /// with ResponseType set to state.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ping", typeof(PingResponse), Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlElementAttribute("state", typeof(StateResponse), Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlElementAttribute("generateKeyPair", typeof(GenerateKeyPairResponse), Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlElementAttribute("startRegistration", typeof(StartRegistrationResponse), Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlElementAttribute("stopBoard", typeof(StopBoardResponse), Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlElementAttribute("restartBoard", typeof(RestartBoardResponse), Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ResponseType")]
        public object Response { get; set; }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public SuccessResponseChoiceType ResponseType { get; set; }
    }
    
    /// <summary>
    /// Member names must match the element names on SuccessResponse.Response exactly, because the
    /// serializer pairs them by name, so renaming or adding an operation means changing both
    /// places.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
    public enum SuccessResponseChoiceType {
        
        ping,
        
        state,
        
        generateKeyPair,
        
        startRegistration,

        stopBoard,

        restartBoard,
    }

    /// <summary>
    /// ErrorResponse does not implement ITcuResponse, so it carries no Session value.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute("error", AnonymousType=true)]
    public class ErrorResponse {
        [System.Xml.Serialization.XmlElementAttribute("code", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Code { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("cause", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Cause { get; set; }
    }
}


namespace BMS.Device.Tcp.Requests {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class GenerateKeyPairRequest : ITcuRequest {
        /// <summary>
        /// RequestType has only a getter, and XmlSerializer writes only public read-write members,
        /// so this value is not part of the serialized body.
        /// </summary>
        public RequestChoiceType RequestType {
            get {
                return RequestChoiceType.generateKeyPair;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class PingRequest : ITcuRequest {
        public RequestChoiceType RequestType {
            get {
                return RequestChoiceType.ping;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class RestartBoardRequest : ITcuRequest
    {
        public RequestChoiceType RequestType
        {
            get
            {
                return RequestChoiceType.restartBoard;
            }
        }

    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class StartRegistrationRequest : ITcuRequest {
        [System.Xml.Serialization.XmlElementAttribute("deviceId", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string DeviceId { get; set; }

        /// <summary>
        /// DateTime is hidden from XML and forwards to DateTimeXml in both directions, relying on
        /// conversions between DateTimeOffset and XmlDateTime, so only the dateTime element carries
        /// the value.
        /// </summary>
        [XmlIgnore]
        public System.DateTimeOffset DateTime {
            get {
                return this.DateTimeXml;
            }
            set {
                this.DateTimeXml = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("dateTime", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public XmlDateTime DateTimeXml { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("customer", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Customer Customer { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("certificates", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Certificates Certificates { get; set; }

        public RequestChoiceType RequestType {
            get {
                return RequestChoiceType.startRegistration;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class StateRequest : ITcuRequest {
        public RequestChoiceType RequestType
        {
            get
            {
                return RequestChoiceType.state;
            }
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class StopBoardRequest : ITcuRequest
    {
        public RequestChoiceType RequestType
        {
            get
            {
                return RequestChoiceType.stopBoard;
            }
        }

    }
}


namespace BMS.Device.Tcp {
    /// <summary>
    /// IncludeInSchema=false keeps this enum out of any generated schema. Its members mirror
    /// SuccessResponseChoiceType by name, one per request class.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
    public enum RequestChoiceType {

        ping,
        
        state,
        
        generateKeyPair,
        
        startRegistration,

        stopBoard,

        restartBoard,
    }
}
