namespace EvbeLio.SO.BD {
    using System;
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    [global::System.Serializable()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedDataSetSchema")]
    [global::System.Xml.Serialization.XmlRootAttribute("BaseExamenOcupacionalDs")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.DataSet")]
    public partial class BaseExamenOcupacionalDs : global::System.Data.DataSet {
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedTableSchema")]
        public partial class CONDICIONESSALUD_TSSDataTable : global::System.Data.TypedTableBase<CONDICIONESSALUD_TSSRow> {
            
            private global::System.Data.DataColumn columnCODREGISTRO;
            
            private global::System.Data.DataColumn columnSeccional;

            private global::System.Data.DataColumn columnTipoExamen;

            private global::System.Data.DataColumn columnFechaRealizacionExamen;

            private global::System.Data.DataColumn columnCiudad;

            private global::System.Data.DataColumn columnEdificio;

            private global::System.Data.DataColumn columnCodEmpleado;

            private global::System.Data.DataColumn columnOficiosAnteriores;

            private global::System.Data.DataColumn columnExposicionPrevia;

            private global::System.Data.DataColumn columnExposicionActual;

            private global::System.Data.DataColumn columnUsoEPP;

            private global::System.Data.DataColumn columnCualEPP;

            private global::System.Data.DataColumn columnActividadesExtralaborales;

            private global::System.Data.DataColumn columnCualActividad;

            private global::System.Data.DataColumn columnAccidenteTrabajo;

            private global::System.Data.DataColumn columnDiagnosticoAccidente;

            private global::System.Data.DataColumn columnEnfermedadProfesional;

            private global::System.Data.DataColumn columnDiagEnfermedadProfesional;

            private global::System.Data.DataColumn columnPatologia;

            private global::System.Data.DataColumn columnQuirurgicos;

            private global::System.Data.DataColumn columnTraumaticos;

            private global::System.Data.DataColumn columnHospitalarios;

            private global::System.Data.DataColumn columnAlergicos;

            private global::System.Data.DataColumn columnFarmacologicos;

            private global::System.Data.DataColumn columnFechaUltimaMenstruacion;

            private global::System.Data.DataColumn columnGPAVC;

            private global::System.Data.DataColumn columnUltimaCitologia;

            private global::System.Data.DataColumn columnUltimoExamenMama;

            private global::System.Data.DataColumn columnTabaquismo;

            private global::System.Data.DataColumn columnFrecuenciaTabaquismo;

            private global::System.Data.DataColumn columnTomaLicor;

            private global::System.Data.DataColumn columnFrecuenciaTomaLicor;

            private global::System.Data.DataColumn columnSustanciasPsicoactivas;

            private global::System.Data.DataColumn columnActividadFisica;

            private global::System.Data.DataColumn columnCualActividadFisica;

            private global::System.Data.DataColumn columnFrecuenciaActividadFisica;

            private global::System.Data.DataColumn columnLesionesDeportivas;

            private global::System.Data.DataColumn columnCualLesionesDeportivas;

            private global::System.Data.DataColumn columnSistemaAfectado;

            private global::System.Data.DataColumn columnPeso;

            private global::System.Data.DataColumn columnEstatura;

            private global::System.Data.DataColumn columnPresionArterial;

            private global::System.Data.DataColumn columnFrecuenciaCardiaca;

            private global::System.Data.DataColumn columnEstadoGeneral;

            private global::System.Data.DataColumn columnEstadoMental;

            private global::System.Data.DataColumn columnExamenCabeza;

            private global::System.Data.DataColumn columnExamenCuello;

            private global::System.Data.DataColumn columnExamenTorax;

            private global::System.Data.DataColumn columnExamenAbdomen;

            private global::System.Data.DataColumn columnExamenGenitoUrinario;

            private global::System.Data.DataColumn columnExamenOsteomuscular;

            private global::System.Data.DataColumn columnExamenColumnaVertebral;

            private global::System.Data.DataColumn columnExamenMarcha;

            private global::System.Data.DataColumn columnExamenVascularPeriferico;

            private global::System.Data.DataColumn columnExamenPielFarenas;

            private global::System.Data.DataColumn columnTrabajoAlturas;

            private global::System.Data.DataColumn columnExamenObservacion;

            private global::System.Data.DataColumn columnOptometria;

            private global::System.Data.DataColumn columnAudiometriaDerecho500;

            private global::System.Data.DataColumn columnAudiometriaDerecho1000;

            private global::System.Data.DataColumn columnAudiometriaDerecho2000;

            private global::System.Data.DataColumn columnAudiometriaDerecho3000;

            private global::System.Data.DataColumn columnAudiometriaDerecho4000;

            private global::System.Data.DataColumn columnAudiometriaDerecho6000;

            private global::System.Data.DataColumn columnAudiometriaDerecho8000;

            private global::System.Data.DataColumn columnAudiometriaIzquierdo500;

            private global::System.Data.DataColumn columnAudiometriaIzquierdo1000;

            private global::System.Data.DataColumn columnAudiometriaIzquierdo2000;

            private global::System.Data.DataColumn columnAudiometriaIzquierdo3000;

            private global::System.Data.DataColumn columnAudiometriaIzquierdo4000;

            private global::System.Data.DataColumn columnAudiometriaIzquierdo6000;

            private global::System.Data.DataColumn columnAudiometriaIzquierdo8000;

            private global::System.Data.DataColumn columnAudiometriaInterpretacion;

            private global::System.Data.DataColumn columnEspirometria;

            private global::System.Data.DataColumn columnEKG;

            private global::System.Data.DataColumn columnPruebasAltura;

            private global::System.Data.DataColumn columnObservacionesAyudas;

            private global::System.Data.DataColumn columnHemoclasificacion;

            private global::System.Data.DataColumn columnCuadroHematico;

            private global::System.Data.DataColumn columnColesterolTotal;

            private global::System.Data.DataColumn columnColesterolLDL;

            private global::System.Data.DataColumn columnColesterolHDL;

            private global::System.Data.DataColumn columnTrigliceridos;

            private global::System.Data.DataColumn columnBun;

            private global::System.Data.DataColumn columnCreatinina;

            private global::System.Data.DataColumn columnAST;

            private global::System.Data.DataColumn columnALT;

            private global::System.Data.DataColumn columnKOH;

            private global::System.Data.DataColumn columnFrotis;

            private global::System.Data.DataColumn columnTetanico;

            private global::System.Data.DataColumn columnHepatitisB;

            private global::System.Data.DataColumn columnHepatitisA;

            private global::System.Data.DataColumn columnConceptoMedico;

            private global::System.Data.DataColumn columnESTRATO;

            private global::System.Data.DataColumn columnSOPORTE;

            private global::System.Data.DataColumn columnDOMINANCIA;

            private global::System.Data.DataColumn columnANTIGUEDAD;

            private global::System.Data.DataColumn columnIMC;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columnCODREGISTRO = base.Columns["CODREGISTRO"];
                this.columnSeccional = base.Columns["Seccional"];
                this.columnTipoExamen = base.Columns["TipoExamen"];
                this.columnFechaRealizacionExamen = base.Columns["FechaRealizacionExamen"];
                this.columnCiudad = base.Columns["Ciudad"];
                this.columnEdificio = base.Columns["Edificio"];
                this.columnCodEmpleado = base.Columns["CodEmpleado"];
                this.columnOficiosAnteriores = base.Columns["OficiosAnteriores"];
                this.columnExposicionPrevia = base.Columns["ExposicionPrevia"];
                this.columnExposicionActual = base.Columns["ExposicionActual"];
                this.columnUsoEPP = base.Columns["UsoEPP"];
                this.columnCualEPP = base.Columns["CualEPP"];
                this.columnActividadesExtralaborales = base.Columns["ActividadesExtralaborales"];
                this.columnCualActividad = base.Columns["CualActividad"];
                this.columnAccidenteTrabajo = base.Columns["AccidenteTrabajo"];
                this.columnDiagnosticoAccidente = base.Columns["DiagnosticoAccidente"];
                this.columnEnfermedadProfesional = base.Columns["EnfermedadProfesional"];
                this.columnDiagEnfermedadProfesional = base.Columns["DiagEnfermedadProfesional"];
                this.columnPatologia = base.Columns["Patologia"];
                this.columnQuirurgicos = base.Columns["Quirurgicos"];
                this.columnTraumaticos = base.Columns["Traumaticos"];
                this.columnHospitalarios = base.Columns["Hospitalarios"];
                this.columnAlergicos = base.Columns["Alergicos"];
                this.columnFarmacologicos = base.Columns["Farmacologicos"];
                this.columnFechaUltimaMenstruacion = base.Columns["FechaUltimaMenstruacion"];
                this.columnGPAVC = base.Columns["GPAVC"];
                this.columnUltimaCitologia = base.Columns["UltimaCitologia"];
                this.columnUltimoExamenMama = base.Columns["UltimoExamenMama"];
                this.columnTabaquismo = base.Columns["Tabaquismo"];
                this.columnFrecuenciaTabaquismo = base.Columns["FrecuenciaTabaquismo"];
                this.columnTomaLicor = base.Columns["TomaLicor"];
                this.columnFrecuenciaTomaLicor = base.Columns["FrecuenciaTomaLicor"];
                this.columnSustanciasPsicoactivas = base.Columns["SustanciasPsicoactivas"];
                this.columnActividadFisica = base.Columns["ActividadFisica"];
                this.columnCualActividadFisica = base.Columns["CualActividadFisica"];
                this.columnFrecuenciaActividadFisica = base.Columns["FrecuenciaActividadFisica"];
                this.columnLesionesDeportivas = base.Columns["LesionesDeportivas"];
                this.columnCualLesionesDeportivas = base.Columns["CualLesionesDeportivas"];
                this.columnSistemaAfectado = base.Columns["SistemaAfectado"];
                this.columnPeso = base.Columns["Peso"];
                this.columnEstatura = base.Columns["Estatura"];
                this.columnPresionArterial = base.Columns["PresionArterial"];
                this.columnFrecuenciaCardiaca = base.Columns["FrecuenciaCardiaca"];
                this.columnEstadoGeneral = base.Columns["EstadoGeneral"];
                this.columnEstadoMental = base.Columns["EstadoMental"];
                this.columnExamenCabeza = base.Columns["ExamenCabeza"];
                this.columnExamenCuello = base.Columns["ExamenCuello"];
                this.columnExamenTorax = base.Columns["ExamenTorax"];
                this.columnExamenAbdomen = base.Columns["ExamenAbdomen"];
                this.columnExamenGenitoUrinario = base.Columns["ExamenGenitoUrinario"];
                this.columnExamenOsteomuscular = base.Columns["ExamenOsteomuscular"];
                this.columnExamenColumnaVertebral = base.Columns["ExamenColumnaVertebral"];
                this.columnExamenMarcha = base.Columns["ExamenMarcha"];
                this.columnExamenVascularPeriferico = base.Columns["ExamenVascularPeriferico"];
                this.columnExamenPielFarenas = base.Columns["ExamenPielFarenas"];
                this.columnTrabajoAlturas = base.Columns["TrabajoAlturas"];
                this.columnExamenObservacion = base.Columns["ExamenObservacion"];
                this.columnOptometria = base.Columns["Optometria"];
                this.columnAudiometriaDerecho500 = base.Columns["AudiometriaDerecho500"];
                this.columnAudiometriaDerecho1000 = base.Columns["AudiometriaDerecho1000"];
                this.columnAudiometriaDerecho2000 = base.Columns["AudiometriaDerecho2000"];
                this.columnAudiometriaDerecho3000 = base.Columns["AudiometriaDerecho3000"];
                this.columnAudiometriaDerecho4000 = base.Columns["AudiometriaDerecho4000"];
                this.columnAudiometriaDerecho6000 = base.Columns["AudiometriaDerecho6000"];
                this.columnAudiometriaDerecho8000 = base.Columns["AudiometriaDerecho8000"];
                this.columnAudiometriaIzquierdo500 = base.Columns["AudiometriaIzquierdo500"];
                this.columnAudiometriaIzquierdo1000 = base.Columns["AudiometriaIzquierdo1000"];
                this.columnAudiometriaIzquierdo2000 = base.Columns["AudiometriaIzquierdo2000"];
                this.columnAudiometriaIzquierdo3000 = base.Columns["AudiometriaIzquierdo3000"];
                this.columnAudiometriaIzquierdo4000 = base.Columns["AudiometriaIzquierdo4000"];
                this.columnAudiometriaIzquierdo6000 = base.Columns["AudiometriaIzquierdo6000"];
                this.columnAudiometriaIzquierdo8000 = base.Columns["AudiometriaIzquierdo8000"];
                this.columnAudiometriaInterpretacion = base.Columns["AudiometriaInterpretacion"];
                this.columnEspirometria = base.Columns["Espirometria"];
                this.columnEKG = base.Columns["EKG"];
                this.columnPruebasAltura = base.Columns["PruebasAltura"];
                this.columnObservacionesAyudas = base.Columns["ObservacionesAyudas"];
                this.columnHemoclasificacion = base.Columns["Hemoclasificacion"];
                this.columnCuadroHematico = base.Columns["CuadroHematico"];
                this.columnColesterolTotal = base.Columns["ColesterolTotal"];
                this.columnColesterolLDL = base.Columns["ColesterolLDL"];
                this.columnColesterolHDL = base.Columns["ColesterolHDL"];
                this.columnTrigliceridos = base.Columns["Trigliceridos"];
                this.columnBun = base.Columns["Bun"];
                this.columnCreatinina = base.Columns["Creatinina"];
                this.columnAST = base.Columns["AST"];
                this.columnALT = base.Columns["ALT"];
                this.columnKOH = base.Columns["KOH"];
                this.columnFrotis = base.Columns["Frotis"];
                this.columnTetanico = base.Columns["Tetanico"];
                this.columnHepatitisB = base.Columns["HepatitisB"];
                this.columnHepatitisA = base.Columns["HepatitisA"];
                this.columnConceptoMedico = base.Columns["ConceptoMedico"];
                this.columnESTRATO = base.Columns["ESTRATO"];
                this.columnSOPORTE = base.Columns["SOPORTE"];
                this.columnDOMINANCIA = base.Columns["DOMINANCIA"];
                this.columnANTIGUEDAD = base.Columns["ANTIGUEDAD"];
                this.columnIMC = base.Columns["IMC"];
            }
        }
    }
}
