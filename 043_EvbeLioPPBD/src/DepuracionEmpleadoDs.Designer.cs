namespace EvbeLio.PP.BD {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    [global::System.Serializable()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedDataSetSchema")]
    [global::System.Xml.Serialization.XmlRootAttribute("DepuracionEmpleadoDs")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.DataSet")]
    public partial class DepuracionEmpleadoDs : global::System.Data.DataSet {
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedTableSchema")]
        public partial class DEPURACIONEMPLEADO_TPPDataTable : global::System.Data.TypedTableBase<DEPURACIONEMPLEADO_TPPRow> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columnCODDEPURACIONPROCESO = base.Columns["CODDEPURACIONPROCESO"];
                this.columnCODDEPENDENCIA = base.Columns["CODDEPENDENCIA"];
                this.columnCODEMPLEADO = base.Columns["CODEMPLEADO"];
                this.columnINCONSISTENCIAREGISTRO = base.Columns["INCONSISTENCIAREGISTRO"];
                this.columnOBSERVACIONRECTOR = base.Columns["OBSERVACIONRECTOR"];
                this.columnOBSERVACIONINCONSISTENCIAS = base.Columns["OBSERVACIONINCONSISTENCIAS"];
                this.columnNOMBRE1_O = base.Columns["NOMBRE1_O"];
                this.columnNOMBRE1_M = base.Columns["NOMBRE1_M"];
                this.columnNOMBRE1_ESTADO = base.Columns["NOMBRE1_ESTADO"];
                this.columnNOMBRE1_OBS = base.Columns["NOMBRE1_OBS"];
                this.columnNOMBRE2_O = base.Columns["NOMBRE2_O"];
                this.columnNOMBRE2_M = base.Columns["NOMBRE2_M"];
                this.columnNOMBRE2_ESTADO = base.Columns["NOMBRE2_ESTADO"];
                this.columnNOMBRE2_OBS = base.Columns["NOMBRE2_OBS"];
                this.columnAPELLIDO1_O = base.Columns["APELLIDO1_O"];
                this.columnAPELLIDO1_M = base.Columns["APELLIDO1_M"];
                this.columnAPELLIDO1_ESTADO = base.Columns["APELLIDO1_ESTADO"];
                this.columnAPELLIDO1_OBS = base.Columns["APELLIDO1_OBS"];
                this.columnAPELLIDO2_O = base.Columns["APELLIDO2_O"];
                this.columnAPELLIDO2_M = base.Columns["APELLIDO2_M"];
                this.columnAPELLIDO2_ESTADO = base.Columns["APELLIDO2_ESTADO"];
                this.columnAPELLIDO2_OBS = base.Columns["APELLIDO2_OBS"];
                this.columnCODPROFESION_O = base.Columns["CODPROFESION_O"];
                this.columnCODPROFESION_M = base.Columns["CODPROFESION_M"];
                this.columnCODPROFESION_ESTADO = base.Columns["CODPROFESION_ESTADO"];
                this.columnCODPROFESION_OBS = base.Columns["CODPROFESION_OBS"];
                this.columnNUMDOCUMENTO_O = base.Columns["NUMDOCUMENTO_O"];
                this.columnNUMDOCUMENTO_M = base.Columns["NUMDOCUMENTO_M"];
                this.columnNUMDOCUMENTO_ESTADO = base.Columns["NUMDOCUMENTO_ESTADO"];
                this.columnNUMDOCUMENTO_OBS = base.Columns["NUMDOCUMENTO_OBS"];
                this.columnCODCARGOEMPRESA_O = base.Columns["CODCARGOEMPRESA_O"];
                this.columnCODCARGOEMPRESA_M = base.Columns["CODCARGOEMPRESA_M"];
                this.columnCARGOEMPRESA_ESTADO = base.Columns["CARGOEMPRESA_ESTADO"];
                this.columnCARGOEMPRESA_OBS = base.Columns["CARGOEMPRESA_OBS"];
                this.columnCODNIVELCONTRATACION_O = base.Columns["CODNIVELCONTRATACION_O"];
                this.columnCODNIVELCONTRATACION_M = base.Columns["CODNIVELCONTRATACION_M"];
                this.columnCODNIVELCONTRATACION_ESTADO = base.Columns["CODNIVELCONTRATACION_ESTADO"];
                this.columnCODNIVELCONTRATACION_OBS = base.Columns["CODNIVELCONTRATACION_OBS"];
                this.columnCODSITUACIONLABORAL_O = base.Columns["CODSITUACIONLABORAL_O"];
                this.columnCODSITUACIONLABORAL_M = base.Columns["CODSITUACIONLABORAL_M"];
                this.columnCODSITUACIONLABORAL_ESTADO = base.Columns["CODSITUACIONLABORAL_ESTADO"];
                this.columnCODSITUACIONLABORAL_OBS = base.Columns["CODSITUACIONLABORAL_OBS"];
                this.columnCODDEPENDENCIA_O = base.Columns["CODDEPENDENCIA_O"];
                this.columnCODDEPENDENCIA_M = base.Columns["CODDEPENDENCIA_M"];
                this.columnCODDEPENDENCIA_ESTADO = base.Columns["CODDEPENDENCIA_ESTADO"];
                this.columnCODDEPENDENCIA_OBS = base.Columns["CODDEPENDENCIA_OBS"];
                this.columnCODVINCULACIONNOVEDAD_O = base.Columns["CODVINCULACIONNOVEDAD_O"];
                this.columnCODVINCULACIONNOVEDAD_M = base.Columns["CODVINCULACIONNOVEDAD_M"];
                this.columnCODVINCULACIONNOVEDAD_ESTADO = base.Columns["CODVINCULACIONNOVEDAD_ESTADO"];
                this.columnCODVINCULACIONNOVEDAD_OBS = base.Columns["CODVINCULACIONNOVEDAD_OBS"];
                this.columnCODCIUDADUBICACIONLABORAL_O = base.Columns["CODCIUDADUBICACIONLABORAL_O"];
                this.columnCODCIUDADUBICACIONLABORAL_M = base.Columns["CODCIUDADUBICACIONLABORAL_M"];
                this.columnCIUDADUBICACIONLABORAL_ESTADO = base.Columns["CIUDADUBICACIONLABORAL_ESTADO"];
                this.columnCIUDADUBICACIONLABORAL_OBS = base.Columns["CIUDADUBICACIONLABORAL_OBS"];
                this.columnCODAREAEDUCATIVA_O = base.Columns["CODAREAEDUCATIVA_O"];
                this.columnCODAREAEDUCATIVA_M = base.Columns["CODAREAEDUCATIVA_M"];
                this.columnAREAEDUCATIVA_ESTADO = base.Columns["AREAEDUCATIVA_ESTADO"];
                this.columnAREAEDUCATIVA_OBS = base.Columns["AREAEDUCATIVA_OBS"];
                this.columnCODNIVELEDUCACION_O = base.Columns["CODNIVELEDUCACION_O"];
                this.columnCODNIVELEDUCACION_M = base.Columns["CODNIVELEDUCACION_M"];
                this.columnNIVELEDUCACION_ESTADO = base.Columns["NIVELEDUCACION_ESTADO"];
                this.columnNIVELEDUCACION_OBS = base.Columns["NIVELEDUCACION_OBS"];
                this.columnCODNIVELDICTA_O = base.Columns["CODNIVELDICTA_O"];
                this.columnCODNIVELDICTA_M = base.Columns["CODNIVELDICTA_M"];
                this.columnNIVELDICTA_ESTADO = base.Columns["NIVELDICTA_ESTADO"];
                this.columnNIVELDICTA_OBS = base.Columns["NIVELDICTA_OBS"];
                this.columnCODAREAEDUCATIVATECNICA_O = base.Columns["CODAREAEDUCATIVATECNICA_O"];
                this.columnCODAREAEDUCATIVATECNICA_M = base.Columns["CODAREAEDUCATIVATECNICA_M"];
                this.columnAREAEDUCATIVATECNICA_ESTADO = base.Columns["AREAEDUCATIVATECNICA_ESTADO"];
                this.columnAREAEDUCATIVATECNICA_OBS = base.Columns["AREAEDUCATIVATECNICA_OBS"];
                this.columnCODVINCULACIONTIPO_O = base.Columns["CODVINCULACIONTIPO_O"];
                this.columnCODVINCULACIONTIPO_M = base.Columns["CODVINCULACIONTIPO_M"];
                this.columnVINCULACIONTIPO_ESTADO = base.Columns["VINCULACIONTIPO_ESTADO"];
                this.columnVINCULACIONTIPO_OBS = base.Columns["VINCULACIONTIPO_OBS"];
                this.columnGRADO_O = base.Columns["GRADO_O"];
                this.columnGRADO_M = base.Columns["GRADO_M"];
                this.columnCODESTADOCIVIL_O = base.Columns["CODESTADOCIVIL_O"];
                this.columnCODESTADOCIVIL_M = base.Columns["CODESTADOCIVIL_M"];
                this.columnCODESTADOCIVIL_ESTADO = base.Columns["CODESTADOCIVIL_ESTADO"];
                this.columnCODESTADOCIVIL_OBS = base.Columns["CODESTADOCIVIL_OBS"];
                this.columnOTRAAREAEDUCATIVATECNICA = base.Columns["OTRAAREAEDUCATIVATECNICA"];
            }
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columnCODDEPURACIONPROCESO = new global::System.Data.DataColumn("CODDEPURACIONPROCESO", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODDEPURACIONPROCESO);
                this.columnCODDEPENDENCIA = new global::System.Data.DataColumn("CODDEPENDENCIA", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODDEPENDENCIA);
                this.columnCODEMPLEADO = new global::System.Data.DataColumn("CODEMPLEADO", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODEMPLEADO);
                this.columnINCONSISTENCIAREGISTRO = new global::System.Data.DataColumn("INCONSISTENCIAREGISTRO", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnINCONSISTENCIAREGISTRO);
                this.columnOBSERVACIONRECTOR = new global::System.Data.DataColumn("OBSERVACIONRECTOR", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnOBSERVACIONRECTOR);
                this.columnOBSERVACIONINCONSISTENCIAS = new global::System.Data.DataColumn("OBSERVACIONINCONSISTENCIAS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnOBSERVACIONINCONSISTENCIAS);
                this.columnNOMBRE1_O = new global::System.Data.DataColumn("NOMBRE1_O", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnNOMBRE1_O);
                this.columnNOMBRE1_M = new global::System.Data.DataColumn("NOMBRE1_M", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnNOMBRE1_M);
                this.columnNOMBRE1_ESTADO = new global::System.Data.DataColumn("NOMBRE1_ESTADO", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnNOMBRE1_ESTADO);
                this.columnNOMBRE1_OBS = new global::System.Data.DataColumn("NOMBRE1_OBS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnNOMBRE1_OBS);
                this.columnNOMBRE2_O = new global::System.Data.DataColumn("NOMBRE2_O", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnNOMBRE2_O);
                this.columnNOMBRE2_M = new global::System.Data.DataColumn("NOMBRE2_M", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnNOMBRE2_M);
                this.columnNOMBRE2_ESTADO = new global::System.Data.DataColumn("NOMBRE2_ESTADO", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnNOMBRE2_ESTADO);
                this.columnNOMBRE2_OBS = new global::System.Data.DataColumn("NOMBRE2_OBS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnNOMBRE2_OBS);
                this.columnAPELLIDO1_O = new global::System.Data.DataColumn("APELLIDO1_O", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAPELLIDO1_O);
                this.columnAPELLIDO1_M = new global::System.Data.DataColumn("APELLIDO1_M", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAPELLIDO1_M);
                this.columnAPELLIDO1_ESTADO = new global::System.Data.DataColumn("APELLIDO1_ESTADO", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAPELLIDO1_ESTADO);
                this.columnAPELLIDO1_OBS = new global::System.Data.DataColumn("APELLIDO1_OBS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAPELLIDO1_OBS);
                this.columnAPELLIDO2_O = new global::System.Data.DataColumn("APELLIDO2_O", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAPELLIDO2_O);
                this.columnAPELLIDO2_M = new global::System.Data.DataColumn("APELLIDO2_M", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAPELLIDO2_M);
                this.columnAPELLIDO2_ESTADO = new global::System.Data.DataColumn("APELLIDO2_ESTADO", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAPELLIDO2_ESTADO);
                this.columnAPELLIDO2_OBS = new global::System.Data.DataColumn("APELLIDO2_OBS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAPELLIDO2_OBS);
                this.columnCODPROFESION_O = new global::System.Data.DataColumn("CODPROFESION_O", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODPROFESION_O);
                this.columnCODPROFESION_M = new global::System.Data.DataColumn("CODPROFESION_M", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODPROFESION_M);
                this.columnCODPROFESION_ESTADO = new global::System.Data.DataColumn("CODPROFESION_ESTADO", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODPROFESION_ESTADO);
                this.columnCODPROFESION_OBS = new global::System.Data.DataColumn("CODPROFESION_OBS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODPROFESION_OBS);
                this.columnNUMDOCUMENTO_O = new global::System.Data.DataColumn("NUMDOCUMENTO_O", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnNUMDOCUMENTO_O);
                this.columnNUMDOCUMENTO_M = new global::System.Data.DataColumn("NUMDOCUMENTO_M", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnNUMDOCUMENTO_M);
                this.columnNUMDOCUMENTO_ESTADO = new global::System.Data.DataColumn("NUMDOCUMENTO_ESTADO", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnNUMDOCUMENTO_ESTADO);
                this.columnNUMDOCUMENTO_OBS = new global::System.Data.DataColumn("NUMDOCUMENTO_OBS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnNUMDOCUMENTO_OBS);
                this.columnCODCARGOEMPRESA_O = new global::System.Data.DataColumn("CODCARGOEMPRESA_O", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODCARGOEMPRESA_O);
                this.columnCODCARGOEMPRESA_M = new global::System.Data.DataColumn("CODCARGOEMPRESA_M", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODCARGOEMPRESA_M);
                this.columnCARGOEMPRESA_ESTADO = new global::System.Data.DataColumn("CARGOEMPRESA_ESTADO", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCARGOEMPRESA_ESTADO);
                this.columnCARGOEMPRESA_OBS = new global::System.Data.DataColumn("CARGOEMPRESA_OBS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCARGOEMPRESA_OBS);
                this.columnCODNIVELCONTRATACION_O = new global::System.Data.DataColumn("CODNIVELCONTRATACION_O", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODNIVELCONTRATACION_O);
                this.columnCODNIVELCONTRATACION_M = new global::System.Data.DataColumn("CODNIVELCONTRATACION_M", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODNIVELCONTRATACION_M);
                this.columnCODNIVELCONTRATACION_ESTADO = new global::System.Data.DataColumn("CODNIVELCONTRATACION_ESTADO", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODNIVELCONTRATACION_ESTADO);
                this.columnCODNIVELCONTRATACION_OBS = new global::System.Data.DataColumn("CODNIVELCONTRATACION_OBS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODNIVELCONTRATACION_OBS);
                this.columnCODSITUACIONLABORAL_O = new global::System.Data.DataColumn("CODSITUACIONLABORAL_O", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODSITUACIONLABORAL_O);
                this.columnCODSITUACIONLABORAL_M = new global::System.Data.DataColumn("CODSITUACIONLABORAL_M", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODSITUACIONLABORAL_M);
                this.columnCODSITUACIONLABORAL_ESTADO = new global::System.Data.DataColumn("CODSITUACIONLABORAL_ESTADO", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODSITUACIONLABORAL_ESTADO);
                this.columnCODSITUACIONLABORAL_OBS = new global::System.Data.DataColumn("CODSITUACIONLABORAL_OBS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODSITUACIONLABORAL_OBS);
                this.columnCODDEPENDENCIA_O = new global::System.Data.DataColumn("CODDEPENDENCIA_O", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODDEPENDENCIA_O);
                this.columnCODDEPENDENCIA_M = new global::System.Data.DataColumn("CODDEPENDENCIA_M", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODDEPENDENCIA_M);
                this.columnCODDEPENDENCIA_ESTADO = new global::System.Data.DataColumn("CODDEPENDENCIA_ESTADO", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODDEPENDENCIA_ESTADO);
                this.columnCODDEPENDENCIA_OBS = new global::System.Data.DataColumn("CODDEPENDENCIA_OBS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODDEPENDENCIA_OBS);
                this.columnCODVINCULACIONNOVEDAD_O = new global::System.Data.DataColumn("CODVINCULACIONNOVEDAD_O", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODVINCULACIONNOVEDAD_O);
                this.columnCODVINCULACIONNOVEDAD_M = new global::System.Data.DataColumn("CODVINCULACIONNOVEDAD_M", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODVINCULACIONNOVEDAD_M);
                this.columnCODVINCULACIONNOVEDAD_ESTADO = new global::System.Data.DataColumn("CODVINCULACIONNOVEDAD_ESTADO", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODVINCULACIONNOVEDAD_ESTADO);
                this.columnCODVINCULACIONNOVEDAD_OBS = new global::System.Data.DataColumn("CODVINCULACIONNOVEDAD_OBS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODVINCULACIONNOVEDAD_OBS);
                this.columnCODCIUDADUBICACIONLABORAL_O = new global::System.Data.DataColumn("CODCIUDADUBICACIONLABORAL_O", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODCIUDADUBICACIONLABORAL_O);
                this.columnCODCIUDADUBICACIONLABORAL_M = new global::System.Data.DataColumn("CODCIUDADUBICACIONLABORAL_M", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODCIUDADUBICACIONLABORAL_M);
                this.columnCIUDADUBICACIONLABORAL_ESTADO = new global::System.Data.DataColumn("CIUDADUBICACIONLABORAL_ESTADO", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCIUDADUBICACIONLABORAL_ESTADO);
                this.columnCIUDADUBICACIONLABORAL_OBS = new global::System.Data.DataColumn("CIUDADUBICACIONLABORAL_OBS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCIUDADUBICACIONLABORAL_OBS);
                this.columnCODAREAEDUCATIVA_O = new global::System.Data.DataColumn("CODAREAEDUCATIVA_O", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODAREAEDUCATIVA_O);
                this.columnCODAREAEDUCATIVA_M = new global::System.Data.DataColumn("CODAREAEDUCATIVA_M", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODAREAEDUCATIVA_M);
                this.columnAREAEDUCATIVA_ESTADO = new global::System.Data.DataColumn("AREAEDUCATIVA_ESTADO", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAREAEDUCATIVA_ESTADO);
                this.columnAREAEDUCATIVA_OBS = new global::System.Data.DataColumn("AREAEDUCATIVA_OBS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAREAEDUCATIVA_OBS);
                this.columnCODNIVELEDUCACION_O = new global::System.Data.DataColumn("CODNIVELEDUCACION_O", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODNIVELEDUCACION_O);
                this.columnCODNIVELEDUCACION_M = new global::System.Data.DataColumn("CODNIVELEDUCACION_M", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODNIVELEDUCACION_M);
                this.columnNIVELEDUCACION_ESTADO = new global::System.Data.DataColumn("NIVELEDUCACION_ESTADO", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnNIVELEDUCACION_ESTADO);
                this.columnNIVELEDUCACION_OBS = new global::System.Data.DataColumn("NIVELEDUCACION_OBS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnNIVELEDUCACION_OBS);
                this.columnCODNIVELDICTA_O = new global::System.Data.DataColumn("CODNIVELDICTA_O", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODNIVELDICTA_O);
                this.columnCODNIVELDICTA_M = new global::System.Data.DataColumn("CODNIVELDICTA_M", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODNIVELDICTA_M);
                this.columnNIVELDICTA_ESTADO = new global::System.Data.DataColumn("NIVELDICTA_ESTADO", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnNIVELDICTA_ESTADO);
                this.columnNIVELDICTA_OBS = new global::System.Data.DataColumn("NIVELDICTA_OBS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnNIVELDICTA_OBS);
                this.columnCODAREAEDUCATIVATECNICA_O = new global::System.Data.DataColumn("CODAREAEDUCATIVATECNICA_O", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODAREAEDUCATIVATECNICA_O);
                this.columnCODAREAEDUCATIVATECNICA_M = new global::System.Data.DataColumn("CODAREAEDUCATIVATECNICA_M", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODAREAEDUCATIVATECNICA_M);
                this.columnAREAEDUCATIVATECNICA_ESTADO = new global::System.Data.DataColumn("AREAEDUCATIVATECNICA_ESTADO", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAREAEDUCATIVATECNICA_ESTADO);
                this.columnAREAEDUCATIVATECNICA_OBS = new global::System.Data.DataColumn("AREAEDUCATIVATECNICA_OBS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAREAEDUCATIVATECNICA_OBS);
                this.columnCODVINCULACIONTIPO_O = new global::System.Data.DataColumn("CODVINCULACIONTIPO_O", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODVINCULACIONTIPO_O);
                this.columnCODVINCULACIONTIPO_M = new global::System.Data.DataColumn("CODVINCULACIONTIPO_M", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODVINCULACIONTIPO_M);
                this.columnVINCULACIONTIPO_ESTADO = new global::System.Data.DataColumn("VINCULACIONTIPO_ESTADO", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnVINCULACIONTIPO_ESTADO);
                this.columnVINCULACIONTIPO_OBS = new global::System.Data.DataColumn("VINCULACIONTIPO_OBS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnVINCULACIONTIPO_OBS);
                this.columnGRADO_O = new global::System.Data.DataColumn("GRADO_O", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnGRADO_O);
                this.columnGRADO_M = new global::System.Data.DataColumn("GRADO_M", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnGRADO_M);
                this.columnCODESTADOCIVIL_O = new global::System.Data.DataColumn("CODESTADOCIVIL_O", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODESTADOCIVIL_O);
                this.columnCODESTADOCIVIL_M = new global::System.Data.DataColumn("CODESTADOCIVIL_M", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODESTADOCIVIL_M);
                this.columnCODESTADOCIVIL_ESTADO = new global::System.Data.DataColumn("CODESTADOCIVIL_ESTADO", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODESTADOCIVIL_ESTADO);
                this.columnCODESTADOCIVIL_OBS = new global::System.Data.DataColumn("CODESTADOCIVIL_OBS", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCODESTADOCIVIL_OBS);
                this.columnOTRAAREAEDUCATIVATECNICA = new global::System.Data.DataColumn("OTRAAREAEDUCATIVATECNICA", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnOTRAAREAEDUCATIVATECNICA);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("DepuracionEmpleadoDsKey1", new global::System.Data.DataColumn[] {
                                this.columnCODDEPURACIONPROCESO,
                                this.columnCODDEPENDENCIA,
                                this.columnCODEMPLEADO}, false));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public DEPURACIONEMPLEADO_TPPRow NewDEPURACIONEMPLEADO_TPPRow() {
                return ((DEPURACIONEMPLEADO_TPPRow)(this.NewRow()));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new DEPURACIONEMPLEADO_TPPRow(builder);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(DEPURACIONEMPLEADO_TPPRow);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.DEPURACIONEMPLEADO_TPPRowChanged != null)) {
                    this.DEPURACIONEMPLEADO_TPPRowChanged(this, new DEPURACIONEMPLEADO_TPPRowChangeEvent(((DEPURACIONEMPLEADO_TPPRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.DEPURACIONEMPLEADO_TPPRowChanging != null)) {
                    this.DEPURACIONEMPLEADO_TPPRowChanging(this, new DEPURACIONEMPLEADO_TPPRowChangeEvent(((DEPURACIONEMPLEADO_TPPRow)(e.Row)), e.Action));
                }
            }
        }
    }
}

#pragma warning restore 1591
