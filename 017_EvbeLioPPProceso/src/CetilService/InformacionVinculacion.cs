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
    public partial class InformacionVinculacion : object, System.ComponentModel.INotifyPropertyChanged {
        
        private TipoNovedadCertificacion tipoNovedadField;
        
        private System.DateTime fechaInicialField;
        
        private System.Nullable<System.DateTime> fechaFinalField;
        
        private string cargoField;
        
        private tipoTipoEmpleado tipoEmpleadoField;
        
        private string indAltoRiesgoField;
        
        private string realizoAportesField;
        
        private string realizoAportesSField;
        
        private string realizoAportesRField;
        
        private System.Nullable<long> numNITEntidadAportesField;
        
        private string nomEntidadAportesField;
        
        private System.Nullable<long> numNITEntidadResponsableField;
        
        private System.Nullable<int> numSeccionalEntidadResponsableField;
        
        private string nomEntidadResponsableField;
        
        private System.Nullable<long> diasInterrupcionField;
        
        private TipoFuenteRecursos fuenteRecursosField;
        
        private System.Nullable<long> numNITEstablecimientoField;
        
        private string nomEstablecimientoField;
        
        private TipoNivelEstablecimiento nivelEstablecimientoField;
        
        private DepartamentoUbicacion departamentoField;
        
        private MunicipioUbicacion municipioField;
        
        private TipoFactoresAporte factoresAporteField;
        
        private System.Nullable<long> sesionesAsistidasField;
        
        private System.Nullable<long> sesionesNoAsistidasConExcusaField;
        
        private System.Nullable<long> totalSesionesField;
        
        private string indTiempoCompletoField;
        
        private System.Nullable<double> horasLaboradasField;
        
        private string escalafonField;
        
        private System.Nullable<System.DateTime> fechaEfectosFiscalesField;
        
        private tipoTipoVinculacion tipoVinculacionField;
        
        private tipoTipoNombramientoDocente tipoNombramientoField;
        
        private string actoNombramientoField;
        
        private System.Nullable<System.DateTime> fechaActaNombramientoField;
        
        private System.Nullable<System.DateTime> fechaActaPosesiónField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public TipoNovedadCertificacion tipoNovedad {
            get {
                return this.tipoNovedadField;
            }
            set {
                this.tipoNovedadField = value;
                this.RaisePropertyChanged("tipoNovedad");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=1)]
        public System.DateTime fechaInicial {
            get {
                return this.fechaInicialField;
            }
            set {
                this.fechaInicialField = value;
                this.RaisePropertyChanged("fechaInicial");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", IsNullable=true, Order=2)]
        public System.Nullable<System.DateTime> fechaFinal {
            get {
                return this.fechaFinalField;
            }
            set {
                this.fechaFinalField = value;
                this.RaisePropertyChanged("fechaFinal");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public string cargo {
            get {
                return this.cargoField;
            }
            set {
                this.cargoField = value;
                this.RaisePropertyChanged("cargo");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=4)]
        public tipoTipoEmpleado tipoEmpleado {
            get {
                return this.tipoEmpleadoField;
            }
            set {
                this.tipoEmpleadoField = value;
                this.RaisePropertyChanged("tipoEmpleado");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=5)]
        public string indAltoRiesgo {
            get {
                return this.indAltoRiesgoField;
            }
            set {
                this.indAltoRiesgoField = value;
                this.RaisePropertyChanged("indAltoRiesgo");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string realizoAportes {
            get {
                return this.realizoAportesField;
            }
            set {
                this.realizoAportesField = value;
                this.RaisePropertyChanged("realizoAportes");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string realizoAportesS {
            get {
                return this.realizoAportesSField;
            }
            set {
                this.realizoAportesSField = value;
                this.RaisePropertyChanged("realizoAportesS");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string realizoAportesR {
            get {
                return this.realizoAportesRField;
            }
            set {
                this.realizoAportesRField = value;
                this.RaisePropertyChanged("realizoAportesR");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=9)]
        public System.Nullable<long> numNITEntidadAportes {
            get {
                return this.numNITEntidadAportesField;
            }
            set {
                this.numNITEntidadAportesField = value;
                this.RaisePropertyChanged("numNITEntidadAportes");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=10)]
        public string nomEntidadAportes {
            get {
                return this.nomEntidadAportesField;
            }
            set {
                this.nomEntidadAportesField = value;
                this.RaisePropertyChanged("nomEntidadAportes");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=11)]
        public System.Nullable<long> numNITEntidadResponsable {
            get {
                return this.numNITEntidadResponsableField;
            }
            set {
                this.numNITEntidadResponsableField = value;
                this.RaisePropertyChanged("numNITEntidadResponsable");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=12)]
        public System.Nullable<int> numSeccionalEntidadResponsable {
            get {
                return this.numSeccionalEntidadResponsableField;
            }
            set {
                this.numSeccionalEntidadResponsableField = value;
                this.RaisePropertyChanged("numSeccionalEntidadResponsable");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=13)]
        public string nomEntidadResponsable {
            get {
                return this.nomEntidadResponsableField;
            }
            set {
                this.nomEntidadResponsableField = value;
                this.RaisePropertyChanged("nomEntidadResponsable");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=14)]
        public System.Nullable<long> diasInterrupcion {
            get {
                return this.diasInterrupcionField;
            }
            set {
                this.diasInterrupcionField = value;
                this.RaisePropertyChanged("diasInterrupcion");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=15)]
        public TipoFuenteRecursos fuenteRecursos {
            get {
                return this.fuenteRecursosField;
            }
            set {
                this.fuenteRecursosField = value;
                this.RaisePropertyChanged("fuenteRecursos");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=16)]
        public System.Nullable<long> numNITEstablecimiento {
            get {
                return this.numNITEstablecimientoField;
            }
            set {
                this.numNITEstablecimientoField = value;
                this.RaisePropertyChanged("numNITEstablecimiento");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=17)]
        public string nomEstablecimiento {
            get {
                return this.nomEstablecimientoField;
            }
            set {
                this.nomEstablecimientoField = value;
                this.RaisePropertyChanged("nomEstablecimiento");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=18)]
        public TipoNivelEstablecimiento nivelEstablecimiento {
            get {
                return this.nivelEstablecimientoField;
            }
            set {
                this.nivelEstablecimientoField = value;
                this.RaisePropertyChanged("nivelEstablecimiento");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=19)]
        public DepartamentoUbicacion departamento {
            get {
                return this.departamentoField;
            }
            set {
                this.departamentoField = value;
                this.RaisePropertyChanged("departamento");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=20)]
        public MunicipioUbicacion municipio {
            get {
                return this.municipioField;
            }
            set {
                this.municipioField = value;
                this.RaisePropertyChanged("municipio");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=21)]
        public TipoFactoresAporte factoresAporte {
            get {
                return this.factoresAporteField;
            }
            set {
                this.factoresAporteField = value;
                this.RaisePropertyChanged("factoresAporte");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=22)]
        public System.Nullable<long> sesionesAsistidas {
            get {
                return this.sesionesAsistidasField;
            }
            set {
                this.sesionesAsistidasField = value;
                this.RaisePropertyChanged("sesionesAsistidas");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=23)]
        public System.Nullable<long> sesionesNoAsistidasConExcusa {
            get {
                return this.sesionesNoAsistidasConExcusaField;
            }
            set {
                this.sesionesNoAsistidasConExcusaField = value;
                this.RaisePropertyChanged("sesionesNoAsistidasConExcusa");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=24)]
        public System.Nullable<long> totalSesiones {
            get {
                return this.totalSesionesField;
            }
            set {
                this.totalSesionesField = value;
                this.RaisePropertyChanged("totalSesiones");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=25)]
        public string indTiempoCompleto {
            get {
                return this.indTiempoCompletoField;
            }
            set {
                this.indTiempoCompletoField = value;
                this.RaisePropertyChanged("indTiempoCompleto");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=26)]
        public System.Nullable<double> horasLaboradas {
            get {
                return this.horasLaboradasField;
            }
            set {
                this.horasLaboradasField = value;
                this.RaisePropertyChanged("horasLaboradas");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=27)]
        public string escalafon {
            get {
                return this.escalafonField;
            }
            set {
                this.escalafonField = value;
                this.RaisePropertyChanged("escalafon");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", IsNullable=true, Order=28)]
        public System.Nullable<System.DateTime> fechaEfectosFiscales {
            get {
                return this.fechaEfectosFiscalesField;
            }
            set {
                this.fechaEfectosFiscalesField = value;
                this.RaisePropertyChanged("fechaEfectosFiscales");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=29)]
        public tipoTipoVinculacion tipoVinculacion {
            get {
                return this.tipoVinculacionField;
            }
            set {
                this.tipoVinculacionField = value;
                this.RaisePropertyChanged("tipoVinculacion");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=30)]
        public tipoTipoNombramientoDocente tipoNombramiento {
            get {
                return this.tipoNombramientoField;
            }
            set {
                this.tipoNombramientoField = value;
                this.RaisePropertyChanged("tipoNombramiento");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=31)]
        public string actoNombramiento {
            get {
                return this.actoNombramientoField;
            }
            set {
                this.actoNombramientoField = value;
                this.RaisePropertyChanged("actoNombramiento");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", IsNullable=true, Order=32)]
        public System.Nullable<System.DateTime> fechaActaNombramiento {
            get {
                return this.fechaActaNombramientoField;
            }
            set {
                this.fechaActaNombramientoField = value;
                this.RaisePropertyChanged("fechaActaNombramiento");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", IsNullable=true, Order=33)]
        public System.Nullable<System.DateTime> fechaActaPosesión {
            get {
                return this.fechaActaPosesiónField;
            }
            set {
                this.fechaActaPosesiónField = value;
                this.RaisePropertyChanged("fechaActaPosesión");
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
