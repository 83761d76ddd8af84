/*
 * Describes the schema and typed row handling for one table of per-employee health and
 * occupational exam records inside a typed DataSet. InitClass creates the table's 98 columns in a
 * fixed order, then marks seven of them as required and caps the length of every string column.
 * All rows the table creates come from NewRowFromBuilder as CONDICIONESSALUD_TSSRow, so the casts
 * in NewCONDICIONESSALUD_TSSRow and in the four event overrides rely on that. Each change or
 * delete notification first runs the base DataTable handling, then raises a typed event with the
 * same row and action. Rows are added through the Rows collection and removed through
 * RemoveCONDICIONESSALUD_TSSRow.
 */
namespace EvbeLio.SO.BD {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    public partial class BaseExamenOcupacionalDs : global::System.Data.DataSet {
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public partial class CONDICIONESSALUD_TSSDataTable : global::System.Data.TypedTableBase<CONDICIONESSALUD_TSSRow> {
            /// <summary>
            /// Builds the table's schema in two passes: it creates every column and adds it to
            /// Columns, then sets constraints on the same column fields. The constraint pass reads
            /// the fields assigned in the first pass, so a column must be created before any line
            /// that sets its properties, or that line throws NullReferenceException. The order of
            /// Add calls fixes each column's ordinal, so code that reads by index depends on it.
            /// DebuggerNonUserCode makes the debugger step over this method by default.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                // CODREGISTRO is added first, so its ordinal is 0 and Seccional's is 1. The null
                // third argument means no Expression, so the column holds stored values rather
                // than computed ones. MappingType.Element makes the column an XML element when the
                // DataSet is written or read as XML.
                this.columnCODREGISTRO = new global::System.Data.DataColumn("CODREGISTRO", typeof(decimal), null, global::System.Data.MappingType.Element);
                // Adding the column attaches it to this table, and the column must be in a table
                // before rows can hold values for it. Adding a second column with the same name
                // throws DuplicateNameException, so each name in this method must be unique within
                // the table.
                base.Columns.Add(this.columnCODREGISTRO);
                this.columnSeccional = new global::System.Data.DataColumn("Seccional", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnSeccional);
                this.columnTipoExamen = new global::System.Data.DataColumn("TipoExamen", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTipoExamen);
                // FechaRealizacionExamen is the only column typed as DateTime. Other date-like
                // values, such as FechaUltimaMenstruacion and UltimaCitologia, are stored as plain
                // strings.
                this.columnFechaRealizacionExamen = new global::System.Data.DataColumn("FechaRealizacionExamen", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFechaRealizacionExamen);
                // Ciudad and Edificio are typed as decimal, like CODREGISTRO, Seccional,
                // CodEmpleado and SOPORTE. These six columns and the one DateTime column are the
                // only ones that are not strings.
                this.columnCiudad = new global::System.Data.DataColumn("Ciudad", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCiudad);
                this.columnEdificio = new global::System.Data.DataColumn("Edificio", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEdificio);
                this.columnCodEmpleado = new global::System.Data.DataColumn("CodEmpleado", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCodEmpleado);
                // From here on, most columns are strings. The table checks only their length and,
                // for TipoExamen, whether they are null; it does not check their content or
                // format.
                this.columnOficiosAnteriores = new global::System.Data.DataColumn("OficiosAnteriores", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnOficiosAnteriores);
                this.columnExposicionPrevia = new global::System.Data.DataColumn("ExposicionPrevia", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnExposicionPrevia);
                this.columnExposicionActual = new global::System.Data.DataColumn("ExposicionActual", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnExposicionActual);
                this.columnUsoEPP = new global::System.Data.DataColumn("UsoEPP", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnUsoEPP);
                this.columnCualEPP = new global::System.Data.DataColumn("CualEPP", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCualEPP);
                this.columnActividadesExtralaborales = new global::System.Data.DataColumn("ActividadesExtralaborales", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnActividadesExtralaborales);
                this.columnCualActividad = new global::System.Data.DataColumn("CualActividad", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCualActividad);
                this.columnAccidenteTrabajo = new global::System.Data.DataColumn("AccidenteTrabajo", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAccidenteTrabajo);
                this.columnDiagnosticoAccidente = new global::System.Data.DataColumn("DiagnosticoAccidente", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDiagnosticoAccidente);
                this.columnEnfermedadProfesional = new global::System.Data.DataColumn("EnfermedadProfesional", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEnfermedadProfesional);
                this.columnDiagEnfermedadProfesional = new global::System.Data.DataColumn("DiagEnfermedadProfesional", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDiagEnfermedadProfesional);
                this.columnPatologia = new global::System.Data.DataColumn("Patologia", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnPatologia);
                this.columnQuirurgicos = new global::System.Data.DataColumn("Quirurgicos", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnQuirurgicos);
                this.columnTraumaticos = new global::System.Data.DataColumn("Traumaticos", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTraumaticos);
                this.columnHospitalarios = new global::System.Data.DataColumn("Hospitalarios", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnHospitalarios);
                this.columnAlergicos = new global::System.Data.DataColumn("Alergicos", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAlergicos);
                this.columnFarmacologicos = new global::System.Data.DataColumn("Farmacologicos", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFarmacologicos);
                // Because this column is a string, the table accepts any text up to its length cap
                // and does no date checking. Sorting or filtering on it compares text, so a value
                // starting with "10" orders before one starting with "9".
                this.columnFechaUltimaMenstruacion = new global::System.Data.DataColumn("FechaUltimaMenstruacion", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFechaUltimaMenstruacion);
                this.columnGPAVC = new global::System.Data.DataColumn("GPAVC", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnGPAVC);
                this.columnUltimaCitologia = new global::System.Data.DataColumn("UltimaCitologia", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnUltimaCitologia);
                this.columnUltimoExamenMama = new global::System.Data.DataColumn("UltimoExamenMama", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnUltimoExamenMama);
                this.columnTabaquismo = new global::System.Data.DataColumn("Tabaquismo", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTabaquismo);
                this.columnFrecuenciaTabaquismo = new global::System.Data.DataColumn("FrecuenciaTabaquismo", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFrecuenciaTabaquismo);
                this.columnTomaLicor = new global::System.Data.DataColumn("TomaLicor", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTomaLicor);
                this.columnFrecuenciaTomaLicor = new global::System.Data.DataColumn("FrecuenciaTomaLicor", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFrecuenciaTomaLicor);
                this.columnSustanciasPsicoactivas = new global::System.Data.DataColumn("SustanciasPsicoactivas", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnSustanciasPsicoactivas);
                this.columnActividadFisica = new global::System.Data.DataColumn("ActividadFisica", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnActividadFisica);
                this.columnCualActividadFisica = new global::System.Data.DataColumn("CualActividadFisica", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCualActividadFisica);
                this.columnFrecuenciaActividadFisica = new global::System.Data.DataColumn("FrecuenciaActividadFisica", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFrecuenciaActividadFisica);
                this.columnLesionesDeportivas = new global::System.Data.DataColumn("LesionesDeportivas", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLesionesDeportivas);
                this.columnCualLesionesDeportivas = new global::System.Data.DataColumn("CualLesionesDeportivas", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCualLesionesDeportivas);
                this.columnSistemaAfectado = new global::System.Data.DataColumn("SistemaAfectado", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnSistemaAfectado);
                // Peso and Estatura are strings, and so are PresionArterial, FrecuenciaCardiaca
                // and IMC. Any arithmetic on them must parse the text first. IMC is created with a
                // null expression, so the table never derives it from Peso and Estatura; whatever
                // value is stored is the value read back.
                this.columnPeso = new global::System.Data.DataColumn("Peso", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnPeso);
                this.columnEstatura = new global::System.Data.DataColumn("Estatura", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEstatura);
                this.columnPresionArterial = new global::System.Data.DataColumn("PresionArterial", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnPresionArterial);
                this.columnFrecuenciaCardiaca = new global::System.Data.DataColumn("FrecuenciaCardiaca", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFrecuenciaCardiaca);
                this.columnEstadoGeneral = new global::System.Data.DataColumn("EstadoGeneral", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEstadoGeneral);
                this.columnEstadoMental = new global::System.Data.DataColumn("EstadoMental", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEstadoMental);
                this.columnExamenCabeza = new global::System.Data.DataColumn("ExamenCabeza", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnExamenCabeza);
                this.columnExamenCuello = new global::System.Data.DataColumn("ExamenCuello", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnExamenCuello);
                this.columnExamenTorax = new global::System.Data.DataColumn("ExamenTorax", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnExamenTorax);
                this.columnExamenAbdomen = new global::System.Data.DataColumn("ExamenAbdomen", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnExamenAbdomen);
                this.columnExamenGenitoUrinario = new global::System.Data.DataColumn("ExamenGenitoUrinario", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnExamenGenitoUrinario);
                this.columnExamenOsteomuscular = new global::System.Data.DataColumn("ExamenOsteomuscular", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnExamenOsteomuscular);
                this.columnExamenColumnaVertebral = new global::System.Data.DataColumn("ExamenColumnaVertebral", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnExamenColumnaVertebral);
                this.columnExamenMarcha = new global::System.Data.DataColumn("ExamenMarcha", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnExamenMarcha);
                this.columnExamenVascularPeriferico = new global::System.Data.DataColumn("ExamenVascularPeriferico", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnExamenVascularPeriferico);
                this.columnExamenPielFarenas = new global::System.Data.DataColumn("ExamenPielFarenas", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnExamenPielFarenas);
                this.columnTrabajoAlturas = new global::System.Data.DataColumn("TrabajoAlturas", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTrabajoAlturas);
                this.columnExamenObservacion = new global::System.Data.DataColumn("ExamenObservacion", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnExamenObservacion);
                this.columnOptometria = new global::System.Data.DataColumn("Optometria", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnOptometria);
                // The audiometry values take fourteen columns: seven per ear, with names ending in
                // 500, 1000, 2000, 3000, 4000, 6000 and 8000. Both ears use the same suffix order,
                // so the right-ear column at ordinal i pairs with the left-ear column at ordinal i
                // plus 7.
                this.columnAudiometriaDerecho500 = new global::System.Data.DataColumn("AudiometriaDerecho500", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAudiometriaDerecho500);
                this.columnAudiometriaDerecho1000 = new global::System.Data.DataColumn("AudiometriaDerecho1000", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAudiometriaDerecho1000);
                this.columnAudiometriaDerecho2000 = new global::System.Data.DataColumn("AudiometriaDerecho2000", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAudiometriaDerecho2000);
                this.columnAudiometriaDerecho3000 = new global::System.Data.DataColumn("AudiometriaDerecho3000", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAudiometriaDerecho3000);
                this.columnAudiometriaDerecho4000 = new global::System.Data.DataColumn("AudiometriaDerecho4000", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAudiometriaDerecho4000);
                this.columnAudiometriaDerecho6000 = new global::System.Data.DataColumn("AudiometriaDerecho6000", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAudiometriaDerecho6000);
                this.columnAudiometriaDerecho8000 = new global::System.Data.DataColumn("AudiometriaDerecho8000", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAudiometriaDerecho8000);
                this.columnAudiometriaIzquierdo500 = new global::System.Data.DataColumn("AudiometriaIzquierdo500", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAudiometriaIzquierdo500);
                this.columnAudiometriaIzquierdo1000 = new global::System.Data.DataColumn("AudiometriaIzquierdo1000", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAudiometriaIzquierdo1000);
                this.columnAudiometriaIzquierdo2000 = new global::System.Data.DataColumn("AudiometriaIzquierdo2000", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAudiometriaIzquierdo2000);
                this.columnAudiometriaIzquierdo3000 = new global::System.Data.DataColumn("AudiometriaIzquierdo3000", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAudiometriaIzquierdo3000);
                this.columnAudiometriaIzquierdo4000 = new global::System.Data.DataColumn("AudiometriaIzquierdo4000", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAudiometriaIzquierdo4000);
                this.columnAudiometriaIzquierdo6000 = new global::System.Data.DataColumn("AudiometriaIzquierdo6000", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAudiometriaIzquierdo6000);
                this.columnAudiometriaIzquierdo8000 = new global::System.Data.DataColumn("AudiometriaIzquierdo8000", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAudiometriaIzquierdo8000);
                this.columnAudiometriaInterpretacion = new global::System.Data.DataColumn("AudiometriaInterpretacion", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAudiometriaInterpretacion);
                this.columnEspirometria = new global::System.Data.DataColumn("Espirometria", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEspirometria);
                // EKG, PruebasAltura and ObservacionesAyudas are added next, followed by the lab
                // and vaccine columns. All of them are strings capped at 500 characters further
                // down.
                this.columnEKG = new global::System.Data.DataColumn("EKG", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEKG);
                this.columnPruebasAltura = new global::System.Data.DataColumn("PruebasAltura", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnPruebasAltura);
                this.columnObservacionesAyudas = new global::System.Data.DataColumn("ObservacionesAyudas", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnObservacionesAyudas);
                this.columnHemoclasificacion = new global::System.Data.DataColumn("Hemoclasificacion", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnHemoclasificacion);
                this.columnCuadroHematico = new global::System.Data.DataColumn("CuadroHematico", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCuadroHematico);
                this.columnColesterolTotal = new global::System.Data.DataColumn("ColesterolTotal", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnColesterolTotal);
                this.columnColesterolLDL = new global::System.Data.DataColumn("ColesterolLDL", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnColesterolLDL);
                this.columnColesterolHDL = new global::System.Data.DataColumn("ColesterolHDL", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnColesterolHDL);
                this.columnTrigliceridos = new global::System.Data.DataColumn("Trigliceridos", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTrigliceridos);
                this.columnBun = new global::System.Data.DataColumn("Bun", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnBun);
                this.columnCreatinina = new global::System.Data.DataColumn("Creatinina", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCreatinina);
                this.columnAST = new global::System.Data.DataColumn("AST", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAST);
                this.columnALT = new global::System.Data.DataColumn("ALT", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnALT);
                this.columnKOH = new global::System.Data.DataColumn("KOH", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnKOH);
                this.columnFrotis = new global::System.Data.DataColumn("Frotis", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFrotis);
                this.columnTetanico = new global::System.Data.DataColumn("Tetanico", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTetanico);
                this.columnHepatitisB = new global::System.Data.DataColumn("HepatitisB", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnHepatitisB);
                this.columnHepatitisA = new global::System.Data.DataColumn("HepatitisA", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnHepatitisA);
                this.columnConceptoMedico = new global::System.Data.DataColumn("ConceptoMedico", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnConceptoMedico);
                this.columnESTRATO = new global::System.Data.DataColumn("ESTRATO", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnESTRATO);
                // SOPORTE is a decimal column among the last string columns. It gets neither a
                // MaxLength nor an AllowDBNull setting below, so it keeps the default and accepts
                // DBNull.
                this.columnSOPORTE = new global::System.Data.DataColumn("SOPORTE", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnSOPORTE);
                this.columnDOMINANCIA = new global::System.Data.DataColumn("DOMINANCIA", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDOMINANCIA);
                this.columnANTIGUEDAD = new global::System.Data.DataColumn("ANTIGUEDAD", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnANTIGUEDAD);
                this.columnIMC = new global::System.Data.DataColumn("IMC", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnIMC);
                // Only these seven columns reject nulls; every other column keeps the default
                // AllowDBNull of true. Adding a row to Rows while any of these seven still holds
                // DBNull throws NoNullAllowedException. For example, a new row with CodEmpleado
                // set but Ciudad never assigned fails on Rows.Add. Setting one of these columns to
                // DBNull on a row already in the table also throws.
                this.columnCODREGISTRO.AllowDBNull = false;
                this.columnSeccional.AllowDBNull = false;
                this.columnTipoExamen.AllowDBNull = false;
                // TipoExamen is required and limited to 50 characters. Assigning a 51-character
                // string throws ArgumentException when the value is set, while 50 characters are
                // accepted. The limit counts string characters, not bytes.
                this.columnTipoExamen.MaxLength = 50;
                this.columnFechaRealizacionExamen.AllowDBNull = false;
                this.columnCiudad.AllowDBNull = false;
                this.columnEdificio.AllowDBNull = false;
                this.columnCodEmpleado.AllowDBNull = false;
                // Caption only changes the display text. Lookups by name, such as
                // Columns["OficiosAnteriores"], still use the ColumnName given at creation.
                this.columnOficiosAnteriores.Caption = "eS";
                // The three work-history text columns allow up to 1000 characters each; a value of
                // 1001 characters is rejected on assignment.
                this.columnOficiosAnteriores.MaxLength = 1000;
                this.columnExposicionPrevia.MaxLength = 1000;
                this.columnExposicionActual.MaxLength = 1000;
                // The EPP, outside-activity, accident and occupational-disease columns allow 500
                // characters each, half the limit of the history columns just above.
                this.columnUsoEPP.MaxLength = 500;
                this.columnCualEPP.MaxLength = 500;
                this.columnActividadesExtralaborales.MaxLength = 500;
                this.columnCualActividad.MaxLength = 500;
                this.columnAccidenteTrabajo.MaxLength = 500;
                this.columnDiagnosticoAccidente.MaxLength = 500;
                this.columnEnfermedadProfesional.MaxLength = 500;
                this.columnDiagEnfermedadProfesional.MaxLength = 500;
                // The six medical-history columns, from Patologia through Farmacologicos, allow
                // 1000 characters each.
                this.columnPatologia.MaxLength = 1000;
                this.columnQuirurgicos.MaxLength = 1000;
                this.columnTraumaticos.MaxLength = 1000;
                this.columnHospitalarios.MaxLength = 1000;
                this.columnAlergicos.MaxLength = 1000;
                this.columnFarmacologicos.MaxLength = 1000;
                // From FechaUltimaMenstruacion through EstadoMental, the limit is 500 characters.
                // Peso and Estatura also get 500, so any text of that length is stored without
                // numeric checks.
                this.columnFechaUltimaMenstruacion.MaxLength = 500;
                this.columnGPAVC.MaxLength = 500;
                this.columnUltimaCitologia.MaxLength = 500;
                this.columnUltimoExamenMama.MaxLength = 500;
                this.columnTabaquismo.MaxLength = 500;
                this.columnFrecuenciaTabaquismo.MaxLength = 500;
                this.columnTomaLicor.MaxLength = 500;
                this.columnFrecuenciaTomaLicor.MaxLength = 500;
                this.columnSustanciasPsicoactivas.MaxLength = 500;
                this.columnActividadFisica.MaxLength = 500;
                this.columnCualActividadFisica.MaxLength = 500;
                this.columnFrecuenciaActividadFisica.MaxLength = 500;
                this.columnLesionesDeportivas.MaxLength = 500;
                this.columnCualLesionesDeportivas.MaxLength = 500;
                this.columnSistemaAfectado.MaxLength = 500;
                this.columnPeso.MaxLength = 500;
                this.columnEstatura.MaxLength = 500;
                this.columnPresionArterial.MaxLength = 500;
                this.columnFrecuenciaCardiaca.MaxLength = 500;
                this.columnEstadoGeneral.MaxLength = 500;
                this.columnEstadoMental.MaxLength = 500;
                // The twelve physical-exam columns, from ExamenCabeza through ExamenObservacion,
                // allow 1000 characters each.
                this.columnExamenCabeza.MaxLength = 1000;
                this.columnExamenCuello.MaxLength = 1000;
                this.columnExamenTorax.MaxLength = 1000;
                this.columnExamenAbdomen.MaxLength = 1000;
                this.columnExamenGenitoUrinario.MaxLength = 1000;
                this.columnExamenOsteomuscular.MaxLength = 1000;
                this.columnExamenColumnaVertebral.MaxLength = 1000;
                this.columnExamenMarcha.MaxLength = 1000;
                this.columnExamenVascularPeriferico.MaxLength = 1000;
                this.columnExamenPielFarenas.MaxLength = 1000;
                this.columnTrabajoAlturas.MaxLength = 1000;
                this.columnExamenObservacion.MaxLength = 1000;
                // Optometria, all fourteen audiometry columns, and every lab, vaccine and
                // ConceptoMedico column are capped at 500 characters.
                this.columnOptometria.MaxLength = 500;
                this.columnAudiometriaDerecho500.MaxLength = 500;
                this.columnAudiometriaDerecho1000.MaxLength = 500;
                this.columnAudiometriaDerecho2000.MaxLength = 500;
                this.columnAudiometriaDerecho3000.MaxLength = 500;
                this.columnAudiometriaDerecho4000.MaxLength = 500;
                this.columnAudiometriaDerecho6000.MaxLength = 500;
                this.columnAudiometriaDerecho8000.MaxLength = 500;
                this.columnAudiometriaIzquierdo500.MaxLength = 500;
                this.columnAudiometriaIzquierdo1000.MaxLength = 500;
                this.columnAudiometriaIzquierdo2000.MaxLength = 500;
                this.columnAudiometriaIzquierdo3000.MaxLength = 500;
                this.columnAudiometriaIzquierdo4000.MaxLength = 500;
                this.columnAudiometriaIzquierdo6000.MaxLength = 500;
                this.columnAudiometriaIzquierdo8000.MaxLength = 500;
                this.columnAudiometriaInterpretacion.MaxLength = 500;
                this.columnEspirometria.MaxLength = 500;
                this.columnEKG.MaxLength = 500;
                this.columnPruebasAltura.MaxLength = 500;
                this.columnObservacionesAyudas.MaxLength = 500;
                this.columnHemoclasificacion.MaxLength = 500;
                this.columnCuadroHematico.MaxLength = 500;
                this.columnColesterolTotal.MaxLength = 500;
                this.columnColesterolLDL.MaxLength = 500;
                this.columnColesterolHDL.MaxLength = 500;
                this.columnTrigliceridos.MaxLength = 500;
                this.columnBun.MaxLength = 500;
                this.columnCreatinina.MaxLength = 500;
                this.columnAST.MaxLength = 500;
                this.columnALT.MaxLength = 500;
                this.columnKOH.MaxLength = 500;
                this.columnFrotis.MaxLength = 500;
                this.columnTetanico.MaxLength = 500;
                this.columnHepatitisB.MaxLength = 500;
                this.columnHepatitisA.MaxLength = 500;
                this.columnConceptoMedico.MaxLength = 500;
                // ESTRATO has the smallest cap after TipoExamen: 10 characters, so an 11-character
                // value throws on assignment.
                this.columnESTRATO.MaxLength = 10;
                // DOMINANCIA, ANTIGUEDAD and IMC are capped at 250 characters. SOPORTE, which is
                // decimal, gets no cap, and with this line every string column added above has
                // one.
                this.columnDOMINANCIA.MaxLength = 250;
                this.columnANTIGUEDAD.MaxLength = 250;
                this.columnIMC.MaxLength = 250;
            }
            
            /// <summary>
            /// Creates a detached row that has this table's columns but is not yet in Rows. The
            /// caller fills it and passes it to Rows.Add. Every column starts as DBNull, so the
            /// seven required columns must be set before Rows.Add, or the add throws.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public CONDICIONESSALUD_TSSRow NewCONDICIONESSALUD_TSSRow() {
                // NewRow builds the row through the NewRowFromBuilder override, so the object is
                // already a CONDICIONESSALUD_TSSRow and this cast does not fail.
                return ((CONDICIONESSALUD_TSSRow)(this.NewRow()));
            }
            
            /// <summary>
            /// DataTable calls this for each row it creates, whether through NewRow or while
            /// filling or loading data. The typed row class is therefore the only row type this
            /// table holds, and the casts in the event overrides rely on that.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new CONDICIONESSALUD_TSSRow(builder);
            }
            
            /// <summary>
            /// Reports the row class to the base DataTable. It names the same class that
            /// NewRowFromBuilder creates, so base code that builds row arrays for this table uses
            /// the typed class.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(CONDICIONESSALUD_TSSRow);
            }
            
            /// <summary>
            /// Runs after a row change has been applied. The base call comes first, so untyped
            /// RowChanged handlers see the change before handlers of the typed event.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                // The typed event is raised only when it has at least one handler; with none, the
                // method does only the base work. The same check is used in the other three
                // overrides.
                if ((this.CONDICIONESSALUD_TSSRowChanged != null)) {
                    // Passes the same row and DataRowAction that the base received, such as Add or
                    // Change, wrapped in the typed event-args class.
                    this.CONDICIONESSALUD_TSSRowChanged(this, new CONDICIONESSALUD_TSSRowChangeEvent(((CONDICIONESSALUD_TSSRow)(e.Row)), e.Action));
                }
            }
            
            /// <summary>
            /// Runs before a change is applied. If a handler of either the untyped or the typed
            /// event throws, the exception reaches the code that made the change.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.CONDICIONESSALUD_TSSRowChanging != null)) {
                    this.CONDICIONESSALUD_TSSRowChanging(this, new CONDICIONESSALUD_TSSRowChangeEvent(((CONDICIONESSALUD_TSSRow)(e.Row)), e.Action));
                }
            }
            
            /// <summary>
            /// Runs after a row is deleted. A row that was already in the table is now in the
            /// Deleted state, so its Current values can no longer be read, while Original values
            /// still can.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.CONDICIONESSALUD_TSSRowDeleted != null)) {
                    this.CONDICIONESSALUD_TSSRowDeleted(this, new CONDICIONESSALUD_TSSRowChangeEvent(((CONDICIONESSALUD_TSSRow)(e.Row)), e.Action));
                }
            }
            
            /// <summary>
            /// Runs before the delete takes effect, while the row's current values are still
            /// readable. Handlers that need the row's data should use this event rather than the
            /// Deleted one.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.CONDICIONESSALUD_TSSRowDeleting != null)) {
                    this.CONDICIONESSALUD_TSSRowDeleting(this, new CONDICIONESSALUD_TSSRowChangeEvent(((CONDICIONESSALUD_TSSRow)(e.Row)), e.Action));
                }
            }
            
            /// <summary>
            /// Removes the row from the table at once. This is equivalent to calling Delete and
            /// then AcceptChanges on the row, so the row leaves the table instead of staying marked
            /// as Deleted. A DataAdapter update afterward has no pending delete to send for it.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveCONDICIONESSALUD_TSSRow(CONDICIONESSALUD_TSSRow row) {
                // Removing the row goes through the delete path, so OnRowDeleting and OnRowDeleted
                // above run and raise their typed events before this method returns.
                this.Rows.Remove(row);
            }
        }
    }
}
