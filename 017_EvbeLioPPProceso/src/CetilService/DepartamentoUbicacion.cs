using System;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.ComponentModel;
namespace EvbeLio.PP.Proceso.CetilService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.cetil.minhacienda.gov.co/DepartamentoMunicipio")]
    public partial class DepartamentoUbicacion : object, System.ComponentModel.INotifyPropertyChanged {
        
        private int codDepartamentoField;
        
        private string nomDepartamentoConsultaField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int codDepartamento {
            get {
                return this.codDepartamentoField;
            }
            set {
                this.codDepartamentoField = value;
                this.RaisePropertyChanged("codDepartamento");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string nomDepartamentoConsulta {
            get {
                return this.nomDepartamentoConsultaField;
            }
            set {
                this.nomDepartamentoConsultaField = value;
                this.RaisePropertyChanged("nomDepartamentoConsulta");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
