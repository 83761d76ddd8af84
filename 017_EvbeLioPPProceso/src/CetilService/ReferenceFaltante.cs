/*
 * Declares the XML-serializable data types of the CETIL DatosBasicosCertificacion and
 * SalidaRecuperarPDFCertificacion namespaces, a WCF service contract with four operations, and a
 * client class that forwards each operation to its channel. The contract uses XmlSerializer
 * formatting, so the XmlElement, XmlType and XmlEnum attributes here decide the exact SOAP body
 * sent and read. Requests and replies pass through the client unchanged.
 */
using System;

namespace EvbeLio.PP.Proceso.CetilService
{
    // Tipos del cliente del servicio CETIL (servidor externo) que usan las clases generadas de esta carpeta
    // y que no están en ella; solo con los miembros que se usan.

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.cetil.minhacienda.gov.co/DatosBasicosCertificacion")]
    public class InformacionEmpleador
    {
        /// <summary>
        /// Order fixes the element sequence in the serialized XML, so changing the Order values or
        /// inserting a member between them changes what the service receives.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public long numNITEmpleador { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int numCodigoSeccional { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string nomEmpleador { get; set; }
        /// <summary>
        /// The destination and certificate type are wrapper objects holding one int each, so they
        /// serialize as nested elements rather than as bare numbers.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public TipoDestinoCertificacion destinoCertificacion { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public TipoCertificacionLaboral tipoCertificacion { get; set; }
        /// <summary>
        /// DataType "date" writes only the date part (xs:date), and the time of day is dropped.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=5)]
        public DateTime fechaIngreso { get; set; }
        /// <summary>
        /// With IsNullable, a null retirement date is written as an element marked xsi:nil rather
        /// than being left out.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", IsNullable=true, Order=6)]
        public DateTime? fechaRetiro { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.cetil.minhacienda.gov.co/DatosBasicosCertificacion")]
    public class TipoDestinoCertificacion
    {
        /// <summary>
        /// The single int serializes as a child element of the wrapper.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int tipoDestinoCertificacion { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.cetil.minhacienda.gov.co/DatosBasicosCertificacion")]
    public class TipoCertificacionLaboral
    {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int tipoCertificacionLaboral { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.cetil.minhacienda.gov.co/DatosBasicosCertificacion")]
    public class TipoFuerzaMilitar { }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.cetil.minhacienda.gov.co/DatosBasicosCertificacion")]
    public class TipoFuncionario { }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.cetil.minhacienda.gov.co/DatosBasicosCertificacion")]
    public class ValorMonetario
    {
        /// <summary>
        /// The members of this type have no Order attribute, so they are written under their
        /// property names in declaration order.
        /// </summary>
        public decimal valorMonetario { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.cetil.minhacienda.gov.co/DatosBasicosCertificacion")]
    public class InformacionFactoresSalariales
    {
        /// <summary>
        /// XmlSerializer rejects a type that mixes ordered and unordered members, so adding Order
        /// to one of these three members requires adding it to all of them.
        /// </summary>
        public PeriodoFactorSalarial periodo { get; set; }
        public FactorSalarial factorSalarial { get; set; }
        public ValorMonetario valorDevengado { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.cetil.minhacienda.gov.co/DatosBasicosCertificacion")]
    public class PeriodoFactorSalarial
    {
        /// <summary>
        /// The year and month are plain ints, and nothing here checks their range.
        /// </summary>
        public int anio { get; set; }
        public int mes { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.cetil.minhacienda.gov.co/DatosBasicosCertificacion")]
    public class FactorSalarial
    {
        public string codFactorSalarial { get; set; }
        public string nomFactorSalarial { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.cetil.minhacienda.gov.co/DatosBasicosCertificacion")]
    public class observacionAnual { }

    /// <summary>
    /// Tipo de documento de dos letras; CertificacionCetilPrc lo toma por nombre del código homologado.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://webservices.cetil.minhacienda.gov.co/DatosBasicosCertificacion")]
    public enum TipoIdentificacionAfiliadoCodTipoIdNacionPersonaAlf2
    {
        /// <summary>
        /// XmlSerializer writes the member name as the value, so each name is exactly the
        /// two-letter code that is sent.
        /// </summary>
        CC,
        CE,
        TI,
        RC,
        PA
    }

    /// <summary>
    /// Código de respuesta de la transacción; 00 es la respuesta correcta.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://webservices.cetil.minhacienda.gov.co/DatosBasicosCertificacion")]
    public enum CodTransaccionOficinaBonosCodTransaccionOficinaBonos
    {
        /// <summary>
        /// XmlEnum maps the wire text "00" to Item00, because a C# identifier cannot be "00"; a
        /// reply with any other code has no matching member and fails deserialization.
        /// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("00")]
        Item00
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://webservices.cetil.minhacienda.gov.co/DatosBasicosCertificacion")]
    public enum TipoInformacionReportadaTipoInformacionReportada
    {
    }
}

namespace EvbeLio.PP.Proceso.CetilService
{
    /// <summary>
    /// This type lives in a different XML namespace from the types above, and the response elements
    /// must match that namespace to deserialize.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.cetil.minhacienda.gov.co/SalidaRecuperarPDFCertificacion")]
    public class SalidaRecuperarPDFCertificacion
    {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public CodTransaccionOficinaBonos codTransaccionOficinaBonos { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string documentoCertificacion { get; set; }
    }

    /// <summary>
    /// Contrato del servicio CETIL con las operaciones que llama CertificacionCetilPrc.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="CetilService.ServicioCetilPortType")]
    [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
    public interface ServicioCetilPortType
    {
        /// <summary>
        /// Action is the SOAP action sent with the call, and ReplyAction "*" lets the client accept
        /// a reply whatever action it carries.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="consultarEstadoCertificacion", ReplyAction="*")]
        SalidaConEstadoSol consultarEstadoCertificacion(EntradaConEstadoSol entrada);

        /// <summary>
        /// This operation takes the same input type as the status query.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="recuperarPDFCertificacion", ReplyAction="*")]
        SalidaRecuperarPDFCertificacion recuperarPDFCertificacion(EntradaConEstadoSol entrada);

        [System.ServiceModel.OperationContractAttribute(Action="solicitarCertificacion", ReplyAction="*")]
        SalidaSolicitarCertificacion solicitarCertificacion(EntradaSolicitarCertificacion entrada);

        [System.ServiceModel.OperationContractAttribute(Action="consultarHistoriaLaboral", ReplyAction="*")]
        SalidaConHistoriaLaboral consultarHistoriaLaboral(EntradaConHistoriaLaboral entrada);
    }

    /// <summary>
    /// Cliente WCF del servicio CETIL; toma el extremo de la configuración (system.serviceModel).
    /// </summary>
    public class ServicioCetilPortTypeClient : System.ServiceModel.ClientBase<ServicioCetilPortType>, ServicioCetilPortType
    {
        /// <summary>
        /// ClientBase reads the endpoint for this contract from the configuration; if there is
        /// none, or several with no name given, construction throws.
        /// </summary>
        public ServicioCetilPortTypeClient()
        {
        }

        /// <summary>
        /// Each method only forwards to Channel, which is created on first use, so faults and
        /// communication errors reach the caller unchanged.
        /// </summary>
        public SalidaConEstadoSol consultarEstadoCertificacion(EntradaConEstadoSol entrada)
        {
            return base.Channel.consultarEstadoCertificacion(entrada);
        }

        public SalidaRecuperarPDFCertificacion recuperarPDFCertificacion(EntradaConEstadoSol entrada)
        {
            return base.Channel.recuperarPDFCertificacion(entrada);
        }

        public SalidaSolicitarCertificacion solicitarCertificacion(EntradaSolicitarCertificacion entrada)
        {
            return base.Channel.solicitarCertificacion(entrada);
        }

        public SalidaConHistoriaLaboral consultarHistoriaLaboral(EntradaConHistoriaLaboral entrada)
        {
            return base.Channel.consultarHistoriaLaboral(entrada);
        }
    }
}
