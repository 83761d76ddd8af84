namespace EvbeLio.PP.Proceso.WSPortabilidad {
    using System.Diagnostics.CodeAnalysis;
    using System.Xml.Serialization;
    using System;
    using System.ServiceModel;
    using System.Threading.Tasks;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="WSPortabilidad.WSPortabilidadSoap")]
    public interface WSPortabilidadSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ObtenerInformacion", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        MensajeRespuesta ObtenerInformacion(string EntidadSolicitante, string EntidadDestino, decimal CodigoSolicitud, decimal CodEmpledo, string Clave);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ObtenerInformacion", ReplyAction="*")]
        System.Threading.Tasks.Task<MensajeRespuesta> ObtenerInformacionAsync(string EntidadSolicitante, string EntidadDestino, decimal CodigoSolicitud, decimal CodEmpledo, string Clave);
    }
}
