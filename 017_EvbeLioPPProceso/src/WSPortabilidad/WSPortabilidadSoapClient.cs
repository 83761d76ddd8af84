#pragma warning disable 1591

namespace EvbeLio.PP.Proceso.WSPortabilidad {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class WSPortabilidadSoapClient : System.ServiceModel.ClientBase<WSPortabilidadSoap>, WSPortabilidadSoap {
        
        public WSPortabilidadSoapClient() {
        }
        
        public WSPortabilidadSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public WSPortabilidadSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public WSPortabilidadSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public WSPortabilidadSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public EvbeLio.PP.Proceso.WSPortabilidad.MensajeRespuesta ObtenerInformacion(string EntidadSolicitante, string EntidadDestino, decimal CodigoSolicitud, decimal CodEmpledo, string Clave) {
            return base.Channel.ObtenerInformacion(EntidadSolicitante, EntidadDestino, CodigoSolicitud, CodEmpledo, Clave);
        }
        
        public System.Threading.Tasks.Task<EvbeLio.PP.Proceso.WSPortabilidad.MensajeRespuesta> ObtenerInformacionAsync(string EntidadSolicitante, string EntidadDestino, decimal CodigoSolicitud, decimal CodEmpledo, string Clave) {
            return base.Channel.ObtenerInformacionAsync(EntidadSolicitante, EntidadDestino, CodigoSolicitud, CodEmpledo, Clave);
        }
    }
}

#pragma warning restore 1591
