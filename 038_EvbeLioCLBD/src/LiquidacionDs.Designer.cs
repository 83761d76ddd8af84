namespace EvbeLio.CL.BD {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    public partial class LiquidacionDs : global::System.Data.DataSet {
    

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public PensionadoDataTable Pensionado {
            get {
                return this.tablePensionado;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(true)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public override global::System.Data.SchemaSerializationMode SchemaSerializationMode {
            get {
                return this._schemaSerializationMode;
            }
            set {
                this._schemaSerializationMode = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public new global::System.Data.DataTableCollection Tables {
            get {
                return base.Tables;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public new global::System.Data.DataRelationCollection Relations {
            get {
                return base.Relations;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected override void InitializeDerivedDataSet() {
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public override global::System.Data.DataSet Clone() {
            LiquidacionDs cln = ((LiquidacionDs)(base.Clone()));
            cln.InitVars();
            cln.SchemaSerializationMode = this.SchemaSerializationMode;
            return cln;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected override bool ShouldSerializeTables() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected override bool ShouldSerializeRelations() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected override void ReadXmlSerializable(global::System.Xml.XmlReader reader) {
            if ((this.DetermineSchemaSerializationMode(reader) == global::System.Data.SchemaSerializationMode.IncludeSchema)) {
                this.Reset();
                global::System.Data.DataSet ds = new global::System.Data.DataSet();
                ds.ReadXml(reader);
                if ((ds.Tables["VinculacionDet"] != null)) {
                    base.Tables.Add(new VinculacionDetDataTable(ds.Tables["VinculacionDet"]));
                }
                if ((ds.Tables["Vinculacion"] != null)) {
                    base.Tables.Add(new VinculacionDataTable(ds.Tables["Vinculacion"]));
                }
                if ((ds.Tables["VinculacionLista"] != null)) {
                    base.Tables.Add(new VinculacionListaDataTable(ds.Tables["VinculacionLista"]));
                }
                if ((ds.Tables["ProcesoLiquidacion"] != null)) {
                    base.Tables.Add(new ProcesoLiquidacionDataTable(ds.Tables["ProcesoLiquidacion"]));
                }
                if ((ds.Tables["ProcesoLiquidacionValores"] != null)) {
                    base.Tables.Add(new ProcesoLiquidacionValoresDataTable(ds.Tables["ProcesoLiquidacionValores"]));
                }
                if ((ds.Tables["ProcesoLiquidacionDet"] != null)) {
                    base.Tables.Add(new ProcesoLiquidacionDetDataTable(ds.Tables["ProcesoLiquidacionDet"]));
                }
                if ((ds.Tables["LiquidacionMensaje"] != null)) {
                    base.Tables.Add(new LiquidacionMensajeDataTable(ds.Tables["LiquidacionMensaje"]));
                }
                if ((ds.Tables["LiqFraccion"] != null)) {
                    base.Tables.Add(new LiqFraccionDataTable(ds.Tables["LiqFraccion"]));
                }
                if ((ds.Tables["VacacionesTomar"] != null)) {
                    base.Tables.Add(new VacacionesTomarDataTable(ds.Tables["VacacionesTomar"]));
                }
                if ((ds.Tables["VacacionesDerecho"] != null)) {
                    base.Tables.Add(new VacacionesDerechoDataTable(ds.Tables["VacacionesDerecho"]));
                }
                if ((ds.Tables["RetroActivoLista"] != null)) {
                    base.Tables.Add(new RetroActivoListaDataTable(ds.Tables["RetroActivoLista"]));
                }
                if ((ds.Tables["LiqHistorica"] != null)) {
                    base.Tables.Add(new LiqHistoricaDataTable(ds.Tables["LiqHistorica"]));
                }
                if ((ds.Tables["Fechas"] != null)) {
                    base.Tables.Add(new FechasDataTable(ds.Tables["Fechas"]));
                }
                if ((ds.Tables["NovOcasional"] != null)) {
                    base.Tables.Add(new NovOcasionalDataTable(ds.Tables["NovOcasional"]));
                }
                if ((ds.Tables["NovPeriodica"] != null)) {
                    base.Tables.Add(new NovPeriodicaDataTable(ds.Tables["NovPeriodica"]));
                }
                if ((ds.Tables["NovReajuste"] != null)) {
                    base.Tables.Add(new NovReajusteDataTable(ds.Tables["NovReajuste"]));
                }
                if ((ds.Tables["ColeccionConcepto"] != null)) {
                    base.Tables.Add(new ColeccionConceptoDataTable(ds.Tables["ColeccionConcepto"]));
                }
                if ((ds.Tables["Liquidacion"] != null)) {
                    base.Tables.Add(new LiquidacionDataTable(ds.Tables["Liquidacion"]));
                }
                if ((ds.Tables["CargoLista"] != null)) {
                    base.Tables.Add(new CargoListaDataTable(ds.Tables["CargoLista"]));
                }
                if ((ds.Tables["MultiPeriodoLista"] != null)) {
                    base.Tables.Add(new MultiPeriodoListaDataTable(ds.Tables["MultiPeriodoLista"]));
                }
                if ((ds.Tables["Periodos"] != null)) {
                    base.Tables.Add(new PeriodosDataTable(ds.Tables["Periodos"]));
                }
                if ((ds.Tables["Sentencia"] != null)) {
                    base.Tables.Add(new SentenciaDataTable(ds.Tables["Sentencia"]));
                }
                if ((ds.Tables["ProcesoAdicional"] != null)) {
                    base.Tables.Add(new ProcesoAdicionalDataTable(ds.Tables["ProcesoAdicional"]));
                }
                if ((ds.Tables["NovPeriodicaDias30"] != null)) {
                    base.Tables.Add(new NovPeriodicaDias30DataTable(ds.Tables["NovPeriodicaDias30"]));
                }
                if ((ds.Tables["VacacionesPendientes"] != null)) {
                    base.Tables.Add(new VacacionesPendientesDataTable(ds.Tables["VacacionesPendientes"]));
                }
                if ((ds.Tables["ConceptoPagoBeneficio"] != null)) {
                    base.Tables.Add(new ConceptoPagoBeneficioDataTable(ds.Tables["ConceptoPagoBeneficio"]));
                }
                if ((ds.Tables["VacacionesAplazadasDer"] != null)) {
                    base.Tables.Add(new VacacionesAplazadasDerDataTable(ds.Tables["VacacionesAplazadasDer"]));
                }
                if ((ds.Tables["Contrato"] != null)) {
                    base.Tables.Add(new ContratoDataTable(ds.Tables["Contrato"]));
                }
                if ((ds.Tables["VacacionesHistoricas"] != null)) {
                    base.Tables.Add(new VacacionesHistoricasDataTable(ds.Tables["VacacionesHistoricas"]));
                }
                if ((ds.Tables["Ausencias"] != null)) {
                    base.Tables.Add(new AusenciasDataTable(ds.Tables["Ausencias"]));
                }
                if ((ds.Tables["Calendario"] != null)) {
                    base.Tables.Add(new CalendarioDataTable(ds.Tables["Calendario"]));
                }
                if ((ds.Tables["InformacionNomina"] != null)) {
                    base.Tables.Add(new InformacionNominaDataTable(ds.Tables["InformacionNomina"]));
                }
                if ((ds.Tables["NovPeriodicaValores"] != null)) {
                    base.Tables.Add(new NovPeriodicaValoresDataTable(ds.Tables["NovPeriodicaValores"]));
                }
                if ((ds.Tables["ReliquidacionLista"] != null)) {
                    base.Tables.Add(new ReliquidacionListaDataTable(ds.Tables["ReliquidacionLista"]));
                }
                if ((ds.Tables["VacacionesInterrumpidasDer"] != null)) {
                    base.Tables.Add(new VacacionesInterrumpidasDerDataTable(ds.Tables["VacacionesInterrumpidasDer"]));
                }
                if ((ds.Tables["Pensionado"] != null)) {
                    base.Tables.Add(new PensionadoDataTable(ds.Tables["Pensionado"]));
                }
                this.DataSetName = ds.DataSetName;
                this.Prefix = ds.Prefix;
                this.Namespace = ds.Namespace;
                this.Locale = ds.Locale;
                this.CaseSensitive = ds.CaseSensitive;
                this.EnforceConstraints = ds.EnforceConstraints;
                this.Merge(ds, false, global::System.Data.MissingSchemaAction.Add);
                this.InitVars();
            }
            else {
                this.ReadXml(reader);
                this.InitVars();
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected override global::System.Xml.Schema.XmlSchema GetSchemaSerializable() {
            global::System.IO.MemoryStream stream = new global::System.IO.MemoryStream();
            this.WriteXmlSchema(new global::System.Xml.XmlTextWriter(stream, null));
            stream.Position = 0;
            return global::System.Xml.Schema.XmlSchema.Read(new global::System.Xml.XmlTextReader(stream), null);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        internal void InitVars() {
            this.InitVars(true);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        internal void InitVars(bool initTable) {
            this.tableVinculacionDet = ((VinculacionDetDataTable)(base.Tables["VinculacionDet"]));
            if ((initTable == true)) {
                if ((this.tableVinculacionDet != null)) {
                    this.tableVinculacionDet.InitVars();
                }
            }
            this.tableVinculacion = ((VinculacionDataTable)(base.Tables["Vinculacion"]));
            if ((initTable == true)) {
                if ((this.tableVinculacion != null)) {
                    this.tableVinculacion.InitVars();
                }
            }
            this.tableVinculacionLista = ((VinculacionListaDataTable)(base.Tables["VinculacionLista"]));
            if ((initTable == true)) {
                if ((this.tableVinculacionLista != null)) {
                    this.tableVinculacionLista.InitVars();
                }
            }
            this.tableProcesoLiquidacion = ((ProcesoLiquidacionDataTable)(base.Tables["ProcesoLiquidacion"]));
            if ((initTable == true)) {
                if ((this.tableProcesoLiquidacion != null)) {
                    this.tableProcesoLiquidacion.InitVars();
                }
            }
            this.tableProcesoLiquidacionValores = ((ProcesoLiquidacionValoresDataTable)(base.Tables["ProcesoLiquidacionValores"]));
            if ((initTable == true)) {
                if ((this.tableProcesoLiquidacionValores != null)) {
                    this.tableProcesoLiquidacionValores.InitVars();
                }
            }
            this.tableProcesoLiquidacionDet = ((ProcesoLiquidacionDetDataTable)(base.Tables["ProcesoLiquidacionDet"]));
            if ((initTable == true)) {
                if ((this.tableProcesoLiquidacionDet != null)) {
                    this.tableProcesoLiquidacionDet.InitVars();
                }
            }
            this.tableLiquidacionMensaje = ((LiquidacionMensajeDataTable)(base.Tables["LiquidacionMensaje"]));
            if ((initTable == true)) {
                if ((this.tableLiquidacionMensaje != null)) {
                    this.tableLiquidacionMensaje.InitVars();
                }
            }
            this.tableLiqFraccion = ((LiqFraccionDataTable)(base.Tables["LiqFraccion"]));
            if ((initTable == true)) {
                if ((this.tableLiqFraccion != null)) {
                    this.tableLiqFraccion.InitVars();
                }
            }
            this.tableVacacionesTomar = ((VacacionesTomarDataTable)(base.Tables["VacacionesTomar"]));
            if ((initTable == true)) {
                if ((this.tableVacacionesTomar != null)) {
                    this.tableVacacionesTomar.InitVars();
                }
            }
            this.tableVacacionesDerecho = ((VacacionesDerechoDataTable)(base.Tables["VacacionesDerecho"]));
            if ((initTable == true)) {
                if ((this.tableVacacionesDerecho != null)) {
                    this.tableVacacionesDerecho.InitVars();
                }
            }
            this.tableRetroActivoLista = ((RetroActivoListaDataTable)(base.Tables["RetroActivoLista"]));
            if ((initTable == true)) {
                if ((this.tableRetroActivoLista != null)) {
                    this.tableRetroActivoLista.InitVars();
                }
            }
            this.tableLiqHistorica = ((LiqHistoricaDataTable)(base.Tables["LiqHistorica"]));
            if ((initTable == true)) {
                if ((this.tableLiqHistorica != null)) {
                    this.tableLiqHistorica.InitVars();
                }
            }
            this.tableFechas = ((FechasDataTable)(base.Tables["Fechas"]));
            if ((initTable == true)) {
                if ((this.tableFechas != null)) {
                    this.tableFechas.InitVars();
                }
            }
            this.tableNovOcasional = ((NovOcasionalDataTable)(base.Tables["NovOcasional"]));
            if ((initTable == true)) {
                if ((this.tableNovOcasional != null)) {
                    this.tableNovOcasional.InitVars();
                }
            }
            this.tableNovPeriodica = ((NovPeriodicaDataTable)(base.Tables["NovPeriodica"]));
            if ((initTable == true)) {
                if ((this.tableNovPeriodica != null)) {
                    this.tableNovPeriodica.InitVars();
                }
            }
            this.tableNovReajuste = ((NovReajusteDataTable)(base.Tables["NovReajuste"]));
            if ((initTable == true)) {
                if ((this.tableNovReajuste != null)) {
                    this.tableNovReajuste.InitVars();
                }
            }
            this.tableColeccionConcepto = ((ColeccionConceptoDataTable)(base.Tables["ColeccionConcepto"]));
            if ((initTable == true)) {
                if ((this.tableColeccionConcepto != null)) {
                    this.tableColeccionConcepto.InitVars();
                }
            }
            this.tableLiquidacion = ((LiquidacionDataTable)(base.Tables["Liquidacion"]));
            if ((initTable == true)) {
                if ((this.tableLiquidacion != null)) {
                    this.tableLiquidacion.InitVars();
                }
            }
            this.tableCargoLista = ((CargoListaDataTable)(base.Tables["CargoLista"]));
            if ((initTable == true)) {
                if ((this.tableCargoLista != null)) {
                    this.tableCargoLista.InitVars();
                }
            }
            this.tableMultiPeriodoLista = ((MultiPeriodoListaDataTable)(base.Tables["MultiPeriodoLista"]));
            if ((initTable == true)) {
                if ((this.tableMultiPeriodoLista != null)) {
                    this.tableMultiPeriodoLista.InitVars();
                }
            }
            this.tablePeriodos = ((PeriodosDataTable)(base.Tables["Periodos"]));
            if ((initTable == true)) {
                if ((this.tablePeriodos != null)) {
                    this.tablePeriodos.InitVars();
                }
            }
            this.tableSentencia = ((SentenciaDataTable)(base.Tables["Sentencia"]));
            if ((initTable == true)) {
                if ((this.tableSentencia != null)) {
                    this.tableSentencia.InitVars();
                }
            }
            this.tableProcesoAdicional = ((ProcesoAdicionalDataTable)(base.Tables["ProcesoAdicional"]));
            if ((initTable == true)) {
                if ((this.tableProcesoAdicional != null)) {
                    this.tableProcesoAdicional.InitVars();
                }
            }
            this.tableNovPeriodicaDias30 = ((NovPeriodicaDias30DataTable)(base.Tables["NovPeriodicaDias30"]));
            if ((initTable == true)) {
                if ((this.tableNovPeriodicaDias30 != null)) {
                    this.tableNovPeriodicaDias30.InitVars();
                }
            }
            this.tableVacacionesPendientes = ((VacacionesPendientesDataTable)(base.Tables["VacacionesPendientes"]));
            if ((initTable == true)) {
                if ((this.tableVacacionesPendientes != null)) {
                    this.tableVacacionesPendientes.InitVars();
                }
            }
            this.tableConceptoPagoBeneficio = ((ConceptoPagoBeneficioDataTable)(base.Tables["ConceptoPagoBeneficio"]));
            if ((initTable == true)) {
                if ((this.tableConceptoPagoBeneficio != null)) {
                    this.tableConceptoPagoBeneficio.InitVars();
                }
            }
            this.tableVacacionesAplazadasDer = ((VacacionesAplazadasDerDataTable)(base.Tables["VacacionesAplazadasDer"]));
            if ((initTable == true)) {
                if ((this.tableVacacionesAplazadasDer != null)) {
                    this.tableVacacionesAplazadasDer.InitVars();
                }
            }
            this.tableContrato = ((ContratoDataTable)(base.Tables["Contrato"]));
            if ((initTable == true)) {
                if ((this.tableContrato != null)) {
                    this.tableContrato.InitVars();
                }
            }
            this.tableVacacionesHistoricas = ((VacacionesHistoricasDataTable)(base.Tables["VacacionesHistoricas"]));
            if ((initTable == true)) {
                if ((this.tableVacacionesHistoricas != null)) {
                    this.tableVacacionesHistoricas.InitVars();
                }
            }
            this.tableAusencias = ((AusenciasDataTable)(base.Tables["Ausencias"]));
            if ((initTable == true)) {
                if ((this.tableAusencias != null)) {
                    this.tableAusencias.InitVars();
                }
            }
            this.tableCalendario = ((CalendarioDataTable)(base.Tables["Calendario"]));
            if ((initTable == true)) {
                if ((this.tableCalendario != null)) {
                    this.tableCalendario.InitVars();
                }
            }
            this.tableInformacionNomina = ((InformacionNominaDataTable)(base.Tables["InformacionNomina"]));
            if ((initTable == true)) {
                if ((this.tableInformacionNomina != null)) {
                    this.tableInformacionNomina.InitVars();
                }
            }
            this.tableNovPeriodicaValores = ((NovPeriodicaValoresDataTable)(base.Tables["NovPeriodicaValores"]));
            if ((initTable == true)) {
                if ((this.tableNovPeriodicaValores != null)) {
                    this.tableNovPeriodicaValores.InitVars();
                }
            }
            this.tableReliquidacionLista = ((ReliquidacionListaDataTable)(base.Tables["ReliquidacionLista"]));
            if ((initTable == true)) {
                if ((this.tableReliquidacionLista != null)) {
                    this.tableReliquidacionLista.InitVars();
                }
            }
            this.tableVacacionesInterrumpidasDer = ((VacacionesInterrumpidasDerDataTable)(base.Tables["VacacionesInterrumpidasDer"]));
            if ((initTable == true)) {
                if ((this.tableVacacionesInterrumpidasDer != null)) {
                    this.tableVacacionesInterrumpidasDer.InitVars();
                }
            }
            this.tablePensionado = ((PensionadoDataTable)(base.Tables["Pensionado"]));
            if ((initTable == true)) {
                if ((this.tablePensionado != null)) {
                    this.tablePensionado.InitVars();
                }
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitClass() {
            this.DataSetName = "LiquidacionDs";
            this.Prefix = "";
            this.Namespace = "http://tempuri.org/LiquidacionDs.xsd";
            this.Locale = new global::System.Globalization.CultureInfo("en-US");
            this.EnforceConstraints = true;
            this.SchemaSerializationMode = global::System.Data.SchemaSerializationMode.IncludeSchema;
            this.tableVinculacionDet = new VinculacionDetDataTable();
            base.Tables.Add(this.tableVinculacionDet);
            this.tableVinculacion = new VinculacionDataTable();
            base.Tables.Add(this.tableVinculacion);
            this.tableVinculacionLista = new VinculacionListaDataTable();
            base.Tables.Add(this.tableVinculacionLista);
            this.tableProcesoLiquidacion = new ProcesoLiquidacionDataTable();
            base.Tables.Add(this.tableProcesoLiquidacion);
            this.tableProcesoLiquidacionValores = new ProcesoLiquidacionValoresDataTable();
            base.Tables.Add(this.tableProcesoLiquidacionValores);
            this.tableProcesoLiquidacionDet = new ProcesoLiquidacionDetDataTable();
            base.Tables.Add(this.tableProcesoLiquidacionDet);
            this.tableLiquidacionMensaje = new LiquidacionMensajeDataTable();
            base.Tables.Add(this.tableLiquidacionMensaje);
            this.tableLiqFraccion = new LiqFraccionDataTable();
            base.Tables.Add(this.tableLiqFraccion);
            this.tableVacacionesTomar = new VacacionesTomarDataTable();
            base.Tables.Add(this.tableVacacionesTomar);
            this.tableVacacionesDerecho = new VacacionesDerechoDataTable();
            base.Tables.Add(this.tableVacacionesDerecho);
            this.tableRetroActivoLista = new RetroActivoListaDataTable();
            base.Tables.Add(this.tableRetroActivoLista);
            this.tableLiqHistorica = new LiqHistoricaDataTable();
            base.Tables.Add(this.tableLiqHistorica);
            this.tableFechas = new FechasDataTable();
            base.Tables.Add(this.tableFechas);
            this.tableNovOcasional = new NovOcasionalDataTable();
            base.Tables.Add(this.tableNovOcasional);
            this.tableNovPeriodica = new NovPeriodicaDataTable();
            base.Tables.Add(this.tableNovPeriodica);
            this.tableNovReajuste = new NovReajusteDataTable();
            base.Tables.Add(this.tableNovReajuste);
            this.tableColeccionConcepto = new ColeccionConceptoDataTable();
            base.Tables.Add(this.tableColeccionConcepto);
            this.tableLiquidacion = new LiquidacionDataTable();
            base.Tables.Add(this.tableLiquidacion);
            this.tableCargoLista = new CargoListaDataTable();
            base.Tables.Add(this.tableCargoLista);
            this.tableMultiPeriodoLista = new MultiPeriodoListaDataTable();
            base.Tables.Add(this.tableMultiPeriodoLista);
            this.tablePeriodos = new PeriodosDataTable();
            base.Tables.Add(this.tablePeriodos);
            this.tableSentencia = new SentenciaDataTable();
            base.Tables.Add(this.tableSentencia);
            this.tableProcesoAdicional = new ProcesoAdicionalDataTable();
            base.Tables.Add(this.tableProcesoAdicional);
            this.tableNovPeriodicaDias30 = new NovPeriodicaDias30DataTable();
            base.Tables.Add(this.tableNovPeriodicaDias30);
            this.tableVacacionesPendientes = new VacacionesPendientesDataTable();
            base.Tables.Add(this.tableVacacionesPendientes);
            this.tableConceptoPagoBeneficio = new ConceptoPagoBeneficioDataTable();
            base.Tables.Add(this.tableConceptoPagoBeneficio);
            this.tableVacacionesAplazadasDer = new VacacionesAplazadasDerDataTable();
            base.Tables.Add(this.tableVacacionesAplazadasDer);
            this.tableContrato = new ContratoDataTable();
            base.Tables.Add(this.tableContrato);
            this.tableVacacionesHistoricas = new VacacionesHistoricasDataTable();
            base.Tables.Add(this.tableVacacionesHistoricas);
            this.tableAusencias = new AusenciasDataTable();
            base.Tables.Add(this.tableAusencias);
            this.tableCalendario = new CalendarioDataTable();
            base.Tables.Add(this.tableCalendario);
            this.tableInformacionNomina = new InformacionNominaDataTable();
            base.Tables.Add(this.tableInformacionNomina);
            this.tableNovPeriodicaValores = new NovPeriodicaValoresDataTable();
            base.Tables.Add(this.tableNovPeriodicaValores);
            this.tableReliquidacionLista = new ReliquidacionListaDataTable();
            base.Tables.Add(this.tableReliquidacionLista);
            this.tableVacacionesInterrumpidasDer = new VacacionesInterrumpidasDerDataTable();
            base.Tables.Add(this.tableVacacionesInterrumpidasDer);
            this.tablePensionado = new PensionadoDataTable();
            base.Tables.Add(this.tablePensionado);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeVinculacionDet() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeVinculacion() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeVinculacionLista() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeProcesoLiquidacion() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeProcesoLiquidacionValores() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeProcesoLiquidacionDet() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeLiquidacionMensaje() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeLiqFraccion() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeVacacionesTomar() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeVacacionesDerecho() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeRetroActivoLista() {
            return false;
        }
    }
}
