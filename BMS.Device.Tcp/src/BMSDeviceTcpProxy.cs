/*
 * Implements the transport side of the proxy. Each request object is wrapped in a msg envelope,
 * serialized to XML with the shared boolean settings, and sent through the messenger. The reply is
 * deserialized back into the same envelope type. An error element becomes a DeviceTcpException, a
 * success element yields the typed response stamped with the message id as its session, and
 * anything else throws. Opening, closing and the timeout are delegated straight to the COM
 * transport, and disposing closes it synchronously. Msg defines the envelope and maps each request
 * class to its element name.
 */
using System.Xml.Serialization;
using System.Threading.Tasks;
using System.Threading;
using Ixledex.Protocol.Com;
using System;
using Ixledex.Xml;
using BMS.Device.Tcp.Responses;
using BMS.Device.Tcp.Types;

namespace BMS.Device.Tcp
{
    /// <summary>
    /// Konkrétní implementace TCP proxy pro pokladní server
    /// </summary>
    internal class BMSDeviceTcpProxy : BMSDeviceTcpProxyBase
    {
        /// <summary>
        /// Shared by all instances; tells the XML writer which strings to emit for false and true.
        /// </summary>
        private static readonly XmlReaderWriterConfig xmlWriterConfig = new XmlReaderWriterConfig
        {
            FalseString = "0",
            TrueString = "1",
        };

        /// <summary>
        /// Timeout TCP proxy
        /// </summary>
        public override int TimeOut
        {
            get
            {
                // The timeout lives on the COM transport, so setting it here also changes the
                // default that SendMessageAsync falls back to.
                return Com.TimeOut;
            }

            set
            {
                Com.TimeOut = value;
            }
        }

        /// <summary>
        /// Messenger TCP Proxy
        /// </summary>
        public IMessenger Messenger { get; }

        /// <summary>
        /// COM TCP Proxy
        /// </summary>
        public ICom Com { get; }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="messenger"></param>
        /// <param name="com"></param>
        public BMSDeviceTcpProxy(IMessenger messenger, ICom com)
        {
            Messenger = messenger;
            Com = com;
        }


        /// <summary>
        /// Metoda pro otevření TCP
        /// </summary>
        /// <param name="certificate"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public override Task OpenAsync(System.Security.Cryptography.X509Certificates.X509Certificate2 certificate = null, CancellationToken cancellationToken = default)
        {
            return Com.OpenAsync(certificate, cancellationToken);
        }

        /// <summary>
        /// Metoda pro uzavření TCP
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public override Task CloseAsync(CancellationToken cancellationToken = default)
        {
            return Com.CloseAsync(cancellationToken);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        protected override void Disposing()
        {
            // Blocks on the asynchronous close so that Dispose can stay synchronous; the base
            // class guard makes this run at most once.
            CloseAsync().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Generátor
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="request">Request</param>
        /// <param name="timeOut"></param>
        /// <param name="cancellationToken"></param>
        /// <returns>Response</returns>

        protected override async Task<T> SendMessageAsync<T>(ITcuRequest request, int? timeOut = null, CancellationToken cancellationToken = default)
        {
            // RequestType is copied from the request inside GetRequest, so the caller only
            // supplies the request object.
            var requestXml = GetRequest(request);

            // A per-call timeout overrides the transport default: timeOut 5000 is passed on as
            // 5000, while null falls back to Com.TimeOut.
            var response = await Messenger.SendMessageAndWaitForResponseAsync(requestXml, timeOut ?? TimeOut, cancellationToken);

            // The messenger's message id becomes the response's Session string.
            return GetResponse<T>(response.MessageId, response.Message);
        }

        /// <summary>
        /// Vrátí request
        /// </summary>
        /// <param name="request">Request</param>
        /// <returns>Textová verze XML requestu</returns>
        public static string GetRequest(ITcuRequest request)
        {
            // The choice identifier must match the request's element, otherwise the serializer
            // cannot pick the element name; it is taken from the request itself.
            return XmlHelper.ToXml(new Msg { Request = request, RequestType = request.RequestType }, null, null, null, xmlWriterConfig);
        }

        private T GetResponse<T>(int sessionId, string responseXml) where T : ITcuResponse, new()
        {
            // Deserializes into the same envelope class used for requests; only its error and
            // success children are read here.
            var response = responseXml.FromXml<Msg>();

            if (response.Error != null)
            {
                // Device-reported errors keep their code and cause, and the message id is attached
                // as the session.
                throw new DeviceTcpException(response.Error.Code, response.Error.Cause) { Session = sessionId.ToString() };
            }

            if (response.Success != null)
            {
                // A success element without a response body is rejected.
                if (response.Success.Response == null)
                {
                    throw new Exception("Invalid response");
                }

                // Compares only the simple type names. When T is named TcuResponse, a blank
                // instance is created and only the session below is set. Otherwise the body is
                // cast to T, which throws InvalidCastException if the reply holds a different
                // response type.
                var ret = typeof(T).Name == typeof(TcuResponse).Name ? new T() : ((T)response.Success.Response);
                ret.Session = sessionId.ToString();
                return ret;
            }

            // Reached when the reply has neither an error element nor a success element.
            throw new Exception("Invalid response");
        }
    }

    /// <summary>
    /// Msg
    /// </summary>
    [XmlRoot("msg", Namespace = "http://linuxecr/protocol/schema")]
    public class Msg
    {
        
        /// <summary>
        /// Request
        /// </summary>

        [XmlElement(typeof(Requests.PingRequest), ElementName = "ping", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [XmlElement(typeof(Requests.StateRequest), ElementName = "state", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [XmlElement(typeof(Requests.GenerateKeyPairRequest), ElementName = "generateKeyPair", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [XmlElement(typeof(Requests.StartRegistrationRequest), ElementName = "startRegistration", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [XmlElement(typeof(Requests.StopBoardRequest), ElementName = "stopBoard", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [XmlElement(typeof(Requests.RestartBoardRequest), ElementName = "restartBoard", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [XmlChoiceIdentifier("RequestType")]
        public object Request { get; set; }

        /// <summary>
        /// Choice identifikátor
        /// </summary>
        [XmlIgnore]
        public RequestChoiceType RequestType { get; set; }

        /// <summary>
        /// Chyba
        /// </summary>
        [XmlElement("error", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Responses.ErrorResponse Error { get; set; }

        /// <summary>
        /// Hotovo
        /// </summary>
        [XmlElement("success", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Responses.SuccessResponse Success { get; set; }
    }
}
