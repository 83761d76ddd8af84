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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.cetil.minhacienda.gov.co/InformacionVinculacion")]
    public partial class tipoTipoNombramientoDocente : object, System.ComponentModel.INotifyPropertyChanged {
        
        private tipoTipoNombramientoDocenteCodTipoNombramientoDocente codTipoNombramientoDocenteField;
        
        private string nomTipoNombramientoDocenteField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public tipoTipoNombramientoDocenteCodTipoNombramientoDocente codTipoNombramientoDocente {
            get {
                return this.codTipoNombramientoDocenteField;
            }
            set {
                this.codTipoNombramientoDocenteField = value;
                this.RaisePropertyChanged("codTipoNombramientoDocente");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string nomTipoNombramientoDocente {
            get {
                return this.nomTipoNombramientoDocenteField;
            }
            set {
                this.nomTipoNombramientoDocenteField = value;
                this.RaisePropertyChanged("nomTipoNombramientoDocente");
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
