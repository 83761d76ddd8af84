/*
 * Builds a monthly payroll spreadsheet for one payroll code and records the outcome on a report
 * petition. Inicializar stores the XML parameter string, the petition code and two flags, and must
 * run before Ejecutar. Ejecutar opens a connection, reads the entity name, gets the output path
 * from HerramientasReportes, and writes a logo and header block. It then runs one query, chosen as
 * SQL Server or Oracle text from the certificate's database type, and writes one sheet row per
 * result row: employee data, earnings, deductions, their two totals and the net amount. Running
 * sums kept in instance fields feed a closing TOTALES row, after which the sheet is styled and
 * saved, and it is attached to the petition only when at least one row was read.
 * ResultadoParametro reads positional parameters from the XML, GetValor turns a reader field into
 * a truncated decimal with NULL read as zero, and exceptions are stored on the petition as an
 * Error state instead of being thrown.
 */
#region NameSpaces

using System;
using System.Data;
using System.Configuration;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using SpreadsheetLight;
// using EvbeLio.CL.Modelo.Reportes; (no part declares this namespace)
// using EvbeLio.CL.Modelo.Reportes.Liquidacion; (no part declares this namespace)
using System.Xml;
using System.Globalization;
using EvbeLio.Rpt.CL;

#endregion


namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Report generator built on BaseBD, whose inherited Motor supplies connections, commands,
    /// query parameters, scalar reads and the certificate. The certificate chooses both the SQL
    /// dialect (Certificado.TipoBD) and the logo file name (Certificado.Entidad). The class
    /// implements IArchivosPLanos through Inicializar and the two Ejecutar overloads; the caller is
    /// expected to call Inicializar first and then one of the Ejecutar methods.
    /// </summary>
    public class NominaMensualExcel : BaseBD, IArchivosPLanos
    {

        #region variables
        /// <summary>
        /// File helper used in three steps of Ejecutar: inicializarGeneracionArchivo returns the
        /// .xlsx path before anything is written, TerminarGeneracionArchivo is called after the
        /// workbook is saved, and InsertarArchivo receives the same path to attach the file to the
        /// petition when rows were found.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Connection assigned by the using statement in Ejecutar and kept as a field so the
        /// finally block of that method can reach it and close it if it was created and is still
        /// open.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Status writer for the petition (Proceso, Terminado, Error) with a message text. The
        /// constructor creates one, and Inicializar replaces it with a fresh instance on the same
        /// Motor before setting the first status.
        /// </summary>
        private PeticionBD bdPeticion;
        /// <summary>
        /// Petition identifier used for every status update and for attaching the finished file; it
        /// is set only by Inicializar, so calling Ejecutar before Inicializar updates the wrong
        /// petition.
        /// </summary>
        private long CodPeticion;
        private bool bCterEspeciales;
        /// <summary>
        /// Passed unchanged as the first argument of InsertarArchivo when the finished workbook is
        /// attached to the petition.
        /// </summary>
        private bool bArchivoBase;
        private UtilHG Funcion;
        #endregion

        #region CuotasProyeccion
        /// <summary>
        /// Sum of the NETO A GIRAR value of every row written, placed in column 90 of the TOTALES
        /// row. Like every accumulator in this region it is an instance field that Ejecutar adds to
        /// but does not reset, so the sums start from zero only on the first run of a given
        /// instance.
        /// </summary>
        private decimal dTotalNeto = 0;
        /// <summary>
        /// Running totals for the TOTALES row, one per numeric query column, each increased by
        /// GetValor so a NULL counts as zero and fractions are dropped before adding. tBASICO and
        /// tDIATRA land in columns 16 and 17 and take no part in either grand total.
        /// </summary>
        private decimal tBASICO = 0;
        private decimal tDIATRA = 0;
        /// <summary>
        /// tSAL through tSUEVAC are the 19 earnings totals written to columns 18 to 36 of the
        /// TOTALES row; their sum is written to column 37 as the overall TOTAL DEVENGOS.
        /// </summary>
        private decimal tSAL = 0;
        private decimal tBONDIR = 0;
        private decimal tBONREC = 0;
        private decimal tBONSER = 0;
        private decimal tINCENFAS = 0;
        private decimal tINCENFCO = 0;
        private decimal tINCENFPR = 0;
        private decimal tLICLUTO = 0;
        private decimal tLICMAT = 0;
        private decimal tLICPAT = 0;
        private decimal tPERREM = 0;
        private decimal tRECCOO = 0;
        private decimal tPRIVAC = 0;
        private decimal tPRITECN = 0;
        private decimal tPRITECS = 0;
        private decimal tRELBORE = 0;
        private decimal tRELPRVA = 0;
        private decimal tRELSUVA = 0;
        private decimal tSUEVAC = 0;
        /// <summary>
        /// tFONSOL through tASONES are the 51 deduction totals written to columns 38 to 88 of the
        /// TOTALES row; their sum, tTotDed, is written to column 89 as the overall TOTAL
        /// DEDUCCIONES.
        /// </summary>
        private decimal tFONSOL = 0;
        private decimal tFONSOL1 = 0;
        private decimal tFONSOL2 = 0;
        private decimal tPENEMP = 0;
        private decimal tPENEMP1 = 0;
        private decimal tPENEMP2 = 0;
        private decimal tRETFTE = 0;
        private decimal tRETFTEV = 0;
        private decimal tSALUD = 0;
        private decimal tSALUD1 = 0;
        private decimal tSALUD2 = 0;
        private decimal tEMBJUD = 0;
        private decimal tAFCAVV = 0;
        private decimal tAFCBCO = 0;
        private decimal tAFCBBVA = 0;
        private decimal tAFCOME = 0;
        private decimal tAFCCAJ = 0;
        private decimal tAFCCOL = 0;
        private decimal tAFCDAV = 0;
        private decimal tAFCITA = 0;
        private decimal tAVPSKA = 0;
        private decimal tAVPPOR = 0;
        private decimal tAVPPRO = 0;
        private decimal tLIBBAN = 0;
        private decimal tLIBDAV = 0;
        private decimal tLIBOCC = 0;
        private decimal tLIBPIC = 0;
        private decimal tLIBCAP = 0;
        private decimal tLIBFIDE = 0;
        private decimal tLIBCOMP = 0;
        private decimal tLIBCOOP = 0;
        private decimal tLIBCOS = 0;
        private decimal tLIBFAVI = 0;
        private decimal tAHOFAV = 0;
        private decimal tAPACOOP = 0;
        private decimal tAPESTCO = 0;
        private decimal tAPOCOS = 0;
        private decimal tAPOFAV = 0;
        private decimal tCUOSOF = 0;
        private decimal tPLANREC = 0;
        private decimal tPLANOLI = 0;
        private decimal tPOLEXEF = 0;
        private decimal tPOLEMI = 0;
        private decimal tPROFAM = 0;
        private decimal tPROMAN = 0;
        private decimal tPROPRE = 0;
        private decimal tPROPMAS = 0;
        private decimal tPROVIP = 0;
        private decimal tEMERMED = 0;
        private decimal tEMERINC = 0;
        private decimal tASONES = 0;
        #endregion

        #region CONSTRUCTORES
        /// <summary>
        /// Builds the file helper, petition writer and utility object on the inherited Motor. The
        /// petition code, parameter XML and flags stay unset until Inicializar is called.
        /// </summary>
        public NominaMensualExcel(Motor MotorBD)
            : base(MotorBD)
        {
            this.prcHerramientas = new HerramientasReportes(this.Motor);
            this.bdPeticion = new PeticionBD(this.Motor);
            this.Funcion = new UtilHG();
        }

        #endregion

        /// <summary>
        /// Ignores its argument and forwards to the parameterless Ejecutar, giving the same run
        /// under a signature that takes one object; all behaviour, including error handling, comes
        /// from the overload below.
        /// </summary>
        public void Ejecutar(object o)
        {
            this.Ejecutar();
        }

        /// <summary>
        /// Runs the whole report in a fixed order: status, workbook and header setup, query, row
        /// writing, totals row, styling, save, file helper close, attachment and final status.
        /// Exceptions raised in the body are logged and written to the petition as Error with their
        /// full text and are not rethrown; the finally block then closes the connection if it is
        /// still open.
        /// </summary>
        public void Ejecutar()
        {
            #region VARIABLES
            // Count of result rows read so far. It supplies the ITEM number in column 1, decides
            // when progress messages are sent, and at the end decides whether the file is
            // attached: only a count greater than zero leads to InsertarArchivo.
            decimal j = 0;
            #endregion


            try
            {
                try
                {
                    // Reads the PathImg application setting, the folder that holds one logo image
                    // per entity.
                    AppSettingsReader confAppSettings = new AppSettingsReader();

                    // Report code handed to inicializarGeneracionArchivo when the output file is
                    // prepared.
                    string Cod = "NominaMensualExcel";

                    // Moves the petition to Proceso before any database or file work, so a failure
                    // in the later steps finds a status already in place and the catch block
                    // overwrites it with Error.
                    this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
                    string queryEmpresa = "SELECT EMPRESA FROM EMPRESA_TPP";
                    string Empresa = string.Empty;
                    // The using assigns the class field rather than a local, so the finally block
                    // at the end of the method sees the same connection object; the command
                    // created later is bound to it.
                    using (cnBD = this.Motor.CrearConnection())
                    {

                    // The connection must be open before the command below is created on it and
                    // executed.
                    cnBD.Open();

                    // Entity name read through Motor and written later into cell D3, next to the
                    // Entidad: label.
                    Empresa = Motor.LeerEscalar($"{queryEmpresa}", "").ToString();
                    // Path of the .xlsx file to write; the same string is opened by
                    // SpreadsheetLight, saved to by sl.Save() and later passed to InsertarArchivo.
                    string sArchivo = this.prcHerramientas.inicializarGeneracionArchivo(Cod, enumTipoArchivo.xlsx);


                    // Logo path is the PathImg folder, a backslash, the certificate's Entidad and
                    // .jpg, so every entity that runs this report needs a matching image file in
                    // that folder.
                    var rutaImagen = confAppSettings.GetValue("PathImg", typeof(String)).ToString() + "\\" + Motor.Certificado.Entidad + ".jpg";
                    var picture = new SpreadsheetLight.Drawing.SLPicture(rutaImagen);


                    // Opens the workbook at the returned path on its Datos sheet. All writes below
                    // go to this sheet in memory and reach the file only when sl.Save() runs near
                    // the end.
                    var sl = new SLDocument(sArchivo, "Datos");
                    // Anchors the logo at the top-left corner of the sheet; it is resized and
                    // inserted a few lines below, once the styles exist.
                    picture.SetPosition(0, 0);

                    // Bold style reused for header rows 3, 7 and 9, for the DATOS caption cell and
                    // for the TOTALES row.
                    SLStyle style = sl.CreateStyle();
                    style.Font.Bold = true;

                    // 22-point bold style applied at the end to the range C3:D4, which holds the
                    // Entidad and Periodo labels and their values.
                    SLStyle titleStyle = sl.CreateStyle();
                    titleStyle.Font.FontSize = 22;
                    titleStyle.Font.Bold = true;

                    // styleMoney, with thousands separators and two decimals, is applied to
                    // columns 17 to 90 after all values are written.
                    SLStyle styleMoney = sl.CreateStyle();
                    SLStyle styleNumber = sl.CreateStyle();
                    styleMoney.FormatCode = "#,##0.00";
                    styleNumber.FormatCode = "0";

                    // The logo is shrunk to 160 by 100 pixels and then inserted with the position
                    // and size already set on it.
                    picture.ResizeInPixels(160, 100);
                    sl.InsertPicture(picture);



                    // Rows 3 and 4 keep the label in column 3 and the value in column 4, the cells
                    // later covered by the title style.
                    sl.SetCellValue(3, 3, "Entidad:");
                    sl.SetCellValue(3, 4, Empresa);

                    sl.SetCellValue(4, 3, "Periodo:");

                    // Parameter 0 is the payroll code, the same value bound to the Liquidacion
                    // query parameter; its first six characters are read as yyyyMM. For example a
                    // code beginning 202403 parses to March 2024, so the cell shows the
                    // abbreviated Spanish name of March and the year 2024. A value shorter than
                    // six characters, or one not in that form, throws here and the run ends as
                    // Error before any data is read.
                    string str = ResultadoParametro(0).ToString();
                    string subcadena = str.Substring(0, 6);
                    DateTime fecha = DateTime.ParseExact(subcadena, "yyyyMM", CultureInfo.InvariantCulture);
                    // The es-ES culture gives the Spanish month abbreviation regardless of the
                    // culture the process runs under.
                    string mes = fecha.ToString("MMM", new CultureInfo("es-ES"));
                    string periodo = fecha.ToString("yyyy");


                    sl.SetCellValue(4, 4, "MES (" + mes + ") DEL AÑO (" + periodo + ")");

                    // Row 8 holds the three block captions: DATOS over columns 1 to 17, DEVENGOS
                    // starting at column 18 and DEDUCCIONES starting at column 38, matching the
                    // style ranges applied at the end.
                    sl.SetCellValue(8, 1, "DATOS");
                    sl.SetCellValue(8, 18, "DEVENGOS");
                    sl.SetCellValue(8, 38, "DEDUCCIONES");

                    // Column 1 of row 9 is written twice; the later value, ITEM, is the one kept
                    // in the sheet.
                    sl.SetCellValue(9, 1, "No. REGISTRO");
                    sl.SetCellValue(9, 1, "ITEM");
                    // The header order in this row must match the order in which each data row
                    // advances iColeccion and the order of the TOTALES row. Inserting or removing
                    // a concept means changing all three together, plus the fixed indexes 16 and
                    // 90 and the column numbers in the style ranges.
                    sl.SetCellValue(9, 2, "CEDULA");
                    sl.SetCellValue(9, 3, "NOMBRE");
                    sl.SetCellValue(9, 4, "CARGO");
                    sl.SetCellValue(9, 5, "CODIGO");
                    sl.SetCellValue(9, 6, "GRADO");
                    sl.SetCellValue(9, 7, "CARGO ENCARGO");
                    sl.SetCellValue(9, 8, "CODIGO ENCARGO");
                    sl.SetCellValue(9, 9, "GRADO ENCARGO");
                    sl.SetCellValue(9, 10, "CORREO ELECTRONICO");
                    sl.SetCellValue(9, 11, "NUMERO DE CUENTA");
                    sl.SetCellValue(9, 12, "CODIGO BANCO");
                    sl.SetCellValue(9, 13, "NOMBRE BANCO");
                    sl.SetCellValue(9, 14, "NOMBRE EPS");
                    sl.SetCellValue(9, 15, "NOMBRE FONDO DE PENSION");
                    // Columns 16 and 17 hold base salary and days worked; they are numeric but are
                    // not added into TOTAL DEVENGOS.
                    sl.SetCellValue(9, 16, "ASIGNACION BASICA");
                    sl.SetCellValue(9, 17, "DIAS TRABAJADOS");
                    // Columns 18 to 36 are the 19 earnings concepts whose sum goes to TOTAL
                    // DEVENGOS in column 37.
                    sl.SetCellValue(9, 18, "SALARIO");
                    sl.SetCellValue(9, 19, "BONIFICACIÓN DE DIRECCIÓN");
                    sl.SetCellValue(9, 20, "BONIFICACIÓN DE RECREACIÓN");
                    sl.SetCellValue(9, 21, "BONIFICACIÓN SERV PREST.");
                    sl.SetCellValue(9, 22, "INC. ENFERMEDAD COMUN ASUMIDA");
                    sl.SetCellValue(9, 23, "INC. POR ENFERMEDAD COMUN");
                    sl.SetCellValue(9, 24, "INC. ENFERMEDAD PROFESIONAL");
                    sl.SetCellValue(9, 25, "LICENCIA POR LUTO");
                    sl.SetCellValue(9, 26, "LICENCIA POR MATERNIDAD");
                    sl.SetCellValue(9, 27, "LICENCIA POR PATERNIDAD");
                    sl.SetCellValue(9, 28, "PERMISO REMUNERADO");
                    sl.SetCellValue(9, 29, "RECONOCIMIENTO POR COORDINACIÓN");
                    sl.SetCellValue(9, 30, "PRIMA DE VACACIONES");
                    sl.SetCellValue(9, 31, "PRIMA TECNICA (N.C.S.)");
                    sl.SetCellValue(9, 32, "PRIMA TECNICA (BASE SAL.)");
                    sl.SetCellValue(9, 33, "RELIQUIDACIÓN BONIFICACIÓN POR RECREACIÓN");
                    sl.SetCellValue(9, 34, "RELIQUIDACIÓN PRIMA DE VACACIONES");
                    sl.SetCellValue(9, 35, "RELIQUIDACIÓN SUELDO DE VACACIONES");
                    sl.SetCellValue(9, 36, "SUELDO DE VACACIONES");
                    sl.SetCellValue(9, 37, "TOTAL DEVENGOS");
                    // Columns 38 to 88 are the 51 deduction concepts whose sum goes to TOTAL
                    // DEDUCCIONES in column 89; column 90 is earnings minus deductions.
                    sl.SetCellValue(9, 38, "FONDO DE SOLIDARIDAD");
                    sl.SetCellValue(9, 39, "FONDO DE SOLIDARIDAD ANTICIPADO 1");
                    sl.SetCellValue(9, 40, "FONDO DE SOLIDARIDAD ANTICIPADO 2");
                    sl.SetCellValue(9, 41, "PENSION EMPLEADO");
                    sl.SetCellValue(9, 42, "PENSION EMPLEADO ANTICIPADO 1");
                    sl.SetCellValue(9, 43, "PENSION EMPLEADO ANTICIPADO 2");
                    sl.SetCellValue(9, 44, "RETENCIÓN EN LA FUENTE");
                    sl.SetCellValue(9, 45, "RETENCIÓN EN LA FUENTE(VOLUNTARIA)");
                    sl.SetCellValue(9, 46, "SALUD EMPLEADO");
                    sl.SetCellValue(9, 47, "SALUD EMPLEADO ANTICIPADO 1");
                    sl.SetCellValue(9, 48, "SALUD EMPLEADO ANTICIPADO 2");
                    sl.SetCellValue(9, 49, "EMBARGO JUDICIAL");
                    sl.SetCellValue(9, 50, "AFC BANCO AV VILLAS");
                    sl.SetCellValue(9, 51, "AFC BANCO COLOMBIA");
                    sl.SetCellValue(9, 52, "AFC BANCO BBVA");
                    sl.SetCellValue(9, 53, "AFC BANCOOMEVA");
                    sl.SetCellValue(9, 54, "AFC BANCO CAJA SOCIAL");
                    sl.SetCellValue(9, 55, "AFC BANCO COLPATRIA");
                    sl.SetCellValue(9, 56, "AFC BANCO DAVIVIENDA");
                    sl.SetCellValue(9, 57, "AFC BANCO ITAU");
                    sl.SetCellValue(9, 58, "APORTE VOLUNTARIO PENSIÓN SKANDIA");
                    sl.SetCellValue(9, 59, "APORTE VOLUNTARIO PENSIÓN PORVENIR");
                    sl.SetCellValue(9, 60, "APORTE VOLUNTARIO PENSIÓN PROTECCIÓN");
                    sl.SetCellValue(9, 61, "LIBRANZA BANCO BANCOLOMBIA");
                    sl.SetCellValue(9, 62, "LIBRANZA BANCO DAVIVIENDA");
                    sl.SetCellValue(9, 63, "LIBRANZA BANCO OCCIDENTE");
                    sl.SetCellValue(9, 64, "LIBRANZA BANCO PICHINCHA");
                    sl.SetCellValue(9, 65, "LIBRANZA CAPITAL & SOLUCIONES");
                    sl.SetCellValue(9, 66, "LIBRANZA CAPITAL & SOLUCIONES (FIDEICOMISO MASTER TRUST)");
                    sl.SetCellValue(9, 67, "LIBRANZA COMPENSAR");
                    sl.SetCellValue(9, 68, "LIBRANZA COOPMINPROSOC");
                    sl.SetCellValue(9, 69, "LIBRANZA COSALUD");
                    sl.SetCellValue(9, 70, "LIBRANZA FAVI");
                    sl.SetCellValue(9, 71, "AHORRO PROGRAMADO FAVI");
                    sl.SetCellValue(9, 72, "APORTE ADICIONAL COOPMINPROSOC");
                    sl.SetCellValue(9, 73, "APORTE ESTATUTARIO COOPMINPROSOC");
                    sl.SetCellValue(9, 74, "APORTES COSALUD");
                    sl.SetCellValue(9, 75, "APORTES FAVI");
                    sl.SetCellValue(9, 76, "CUOTA SOLIDARIDAD FAVI");
                    sl.SetCellValue(9, 77, "PLAN FUNERARIO RECORDAR,EMI, VITAL");
                    sl.SetCellValue(9, 78, "PLAN FUNERARIO OLIVOS, PREVER");
                    sl.SetCellValue(9, 79, "POLIZA EXEQUIAL FAVI");
                    sl.SetCellValue(9, 80, "POLIZA SEGURO SALUD EMI");
                    sl.SetCellValue(9, 81, "PROEXEQUIAL FAMILY");
                    sl.SetCellValue(9, 82, "PROEXEQUIAL MANAGER");
                    sl.SetCellValue(9, 83, "PROEXEQUIAL PREMIUM");
                    sl.SetCellValue(9, 84, "PROEXEQUIAL PREMIUM MASCOTA");
                    sl.SetCellValue(9, 85, "PROEXEQUIAL VIP");
                    sl.SetCellValue(9, 86, "PLAN COLECTIVO EMERMEDICA");
                    sl.SetCellValue(9, 87, "PLAN COLECTIVO INCLUSION EMERMEDICA");
                    sl.SetCellValue(9, 88, "ASONES");
                    sl.SetCellValue(9, 89, "TOTAL DEDUCCIONES");
                    sl.SetCellValue(9, 90, "NETO A GIRAR");
                    // Bold for rows 3 and 9 and for row 7, which receives no values in this code.
                    sl.SetRowStyle(3, style);
                    sl.SetRowStyle(7, style);
                    sl.SetRowStyle(9, style);

                    #region Consulta datos

                    // Data starts on row 10, directly below the column headers. After the loop
                    // this variable points one row past the last employee, which is where the
                    // TOTALES row is written.
                    int filaInicial = 10;
                    // Each Motor.CrearParam call in the text below returns the placeholder spliced
                    // into the SQL for that name, and Motor.ValorParam later assigns the value
                    // under the same name.
                    using (IDbCommand cmdTransaccionFACTURA = Motor.CrearCommand(cnBD))
                    {
                    // Second status update, sent once the workbook and headers are in memory and
                    // just before the query text is built and run.
                    this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso...");

                    #region TIPO BASE
                    // Chooses the SQL text by database type. Both versions must return the same
                    // column aliases, because every value is read from the reader by name, not by
                    // position.
                    switch (Motor.Certificado.TipoBD)
                    {
                        case EnumTipoBD.SqlServer:
                            // Returns one row per distinct combination of the GROUP BY columns for
                            // the requested payroll code, limited to the employee code range, the
                            // cost-centre prefix and an EXISTS check that the linkage's scheme is
                            // in the requested scheme group and the liquidation's origin is in the
                            // requested origin group. Every concept column is computed by
                            // SumaColeccionXNomina_FRCL from the linkage, the payroll code and the
                            // concept code. Rows come back sorted by EMPLEADO, the name shown
                            // under NOMBRE, which fixes the ITEM numbering.
                            cmdTransaccionFACTURA.CommandText = @"
                                                        SELECT  
														SUBSTRING(L.CODNOMINA, 1, 4) AS Año,
														SUBSTRING(L.CODNOMINA, 5, 2) AS Mes,
                                                        E.NUMDOCUMENTO,
                                                        E.EMPLEADO,
                                                        C.CARGOEMPRESA,
                                                        C.CODCARGOEMPRESA,
                                                        VIN.GRADO,
                                                        CE.CARGOEMPRESA CARGOENCARGO,
                                                        VIN.CODENCARGO,
                                                        VIN.GRADOENCARGO,
                                                        (SELECT EMAILPERSONAL FROM EMPLEADO_TPP  WHERE CODEMPLEADO = VIN.CODEMPLEADO) CORREO,
                                                         L.NUMCUENTA,
                                                         b.CODBANCO,
                                                        B.BANCO,
                                                        (SELECT TOP 1 FONDO FROM EMPLEADOSPORFONDO_VRBS WHERE CODEMPLEADO=VIN.CODEMPLEADO AND CODFONDOTIPO=1) EPS,
                                                        (SELECT TOP 1 FONDO FROM EMPLEADOSPORFONDO_VRBS WHERE CODEMPLEADO=VIN.CODEMPLEADO AND CODFONDOTIPO=2) PENSION,
                                                        (CASE WHEN VIN.BASICOENCARGO  IS NULL or vin.BASICOENCARGO = '0' THEN VIN.BASICO ELSE VIN.BASICOENCARGO END) BASICO,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRDIATRA') AS DIATRA,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRSAL') AS SAL,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRBONDIR') AS BONDIR,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRBONREC') AS BONREC,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRBONSER') AS BONSER,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRINCENFAS') AS INCENFAS,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRINCENFCO') AS INCENFCO,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRINCENFPR') AS INCENFPR,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRLICLUTO') AS LICLUTO,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRLICMAT') AS LICMAT,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRLICPAT') AS LICPAT,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRPERREM') AS PERREM,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRRECCOO') AS RECCOO,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRPRIVAC') AS PRIVAC,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRPRITECN') AS PRITECN,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRPRITECS') AS PRITECS,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRRELBORE') AS RELBORE,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRRELPRVA') AS RELPRVA,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRRELSUVA') AS RELSUVA,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRSUEVAC') AS SUEVAC,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRFONSOL') AS FONSOL,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRFONSOL1') AS FONSOL1,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRFONSOL2') AS FONSOL2,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRPENEMP') AS PENEMP,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRPENEMP1') AS PENEMP1,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRPENEMP2') AS PENEMP2,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRRETFTE') AS RETFTE,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRRETFTEV') AS RETFTEV,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRSALUD') AS SALUD,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRSALUD1') AS SALUD1,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRSALUD2') AS SALUD2,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADREMBJUD') AS EMBJUD,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRAFCAVV') AS AFCAVV,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRAFCBCO') AS AFCBCO,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRAFCBBVA') AS AFCBBVA,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRAFCOME') AS AFCOME,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRAFCCAJ') AS AFCCAJ,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRAFCCOL') AS AFCCOL,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRAFCDAV') AS AFCDAV,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRAFCITA') AS AFCITA,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRAVPSKA') AS AVPSKA,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRAVPPOR') AS AVPPOR,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRAVPPRO') AS AVPPRO,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRLIBBAN') AS LIBBAN,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRLIBDAV') AS LIBDAV,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRLIBOCC') AS LIBOCC,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRLIBPIC') AS LIBPIC,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRLIBCAP') AS LIBCAP,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRLIBFIDE') AS LIBFIDE,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRLIBCOMP') AS LIBCOMP,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRLIBCOOP') AS LIBCOOP,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRLIBCOS') AS LIBCOS,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRLIBFAVI') AS LIBFAVI,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRAHOFAV') AS AHOFAV,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRAPACOOP') AS APACOOP,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRAPESTCO') AS APESTCO,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRAPOCOS') AS APOCOS,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRAPOFAV') AS APOFAV,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRCUOSOF') AS CUOSOF,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRPLANREC') AS PLANREC,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRPLANOLI') AS PLANOLI,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRPOLEXEF') AS POLEXEF,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRPOLEMI') AS POLEMI,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRPROFAM') AS PROFAM,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRPROMAN') AS PROMAN,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRPROPRE') AS PROPRE,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRPROPMAS') AS PROPMAS,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRPROVIP') AS PROVIP,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADREMERMED') AS EMERMED,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADREMERINC') AS EMERINC,
                                                        DBO.SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRASONES') AS ASONES
                                                        FROM EMPLEADO_VIPP E 
                                                        INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO=E.CODEMPLEADO
                                                        INNER JOIN VINCULACIONDET_TPP VIN ON VIN.NUMVINCULACION=V.NUMVINCULACION
                                                        INNER JOIN LIQUIDACIONBASE_TCL L ON L.NUMVINCULACION=VIN.NUMVINCULACION AND L.VINCULACIONDET=VIN.VINCULACIONDET
                                                        INNER JOIN LIQUIDACION_TCL LQ ON LQ.CODNOMINA=L.CODNOMINA AND LQ.NUMVINCULACION=L.NUMVINCULACION AND LQ.VINCULACIONDET=L.VINCULACIONDET
                                                        INNER JOIN CARGOEMPRESA_TPP C ON C.CODCARGOEMPRESA=VIN.CODCARGOEMPRESA
                                                        LEFT JOIN CARGOEMPRESA_TPP CE ON CE.CODCARGOEMPRESA=VIN.CODENCARGO
                                                        INNER JOIN DEPENDENCIA_TEO D ON D.CODDEPENDENCIA=VIN.CODDEPENDENCIA
                                                        LEFT JOIN DEPENDENCIA_TEO DE ON DE.CODDEPENDENCIA=VIN.CodDependenciaEncargo
                                                        LEFT JOIN BANCO_TH B ON L.CODBANCO=B.CODBANCO
                                                        WHERE 
                                                        L.CODNOMINA = " + Motor.CrearParam(cmdTransaccionFACTURA, "Liquidacion") + @"
                                                        AND VIN.CODEMPLEADO BETWEEN " + Motor.CrearParam(cmdTransaccionFACTURA, "EmpleadoIni") + " AND " + Motor.CrearParam(cmdTransaccionFACTURA, "EmpleadoFin") + @"
                                                        AND VIN.CODCENTROCOSTO LIKE  " + Motor.CrearParam(cmdTransaccionFACTURA, "CentroCosto") + @" + '%'
                                                          AND EXISTS(SELECT 'X' FROM ESQUEMAGRUPODET_TCL E,GRUPOPROCEDENCIADET_TCL P
                                                            WHERE E.CODESQUEMA=VIN.CODESQUEMA
                                                            AND P.CODPROCEDENCIA=LQ.CODPROCEDENCIA
                                                            AND E.CODESQUEMAGRUPO=  " + Motor.CrearParam(cmdTransaccionFACTURA, "Esquemas") + @"
                                                            AND P.CODGRUPOPROCEDENCIA=  " + Motor.CrearParam(cmdTransaccionFACTURA, "Procedencias") + @")
                                                        GROUP BY 
                                                        E.NUMDOCUMENTO,
                                                        E.EMPLEADO,
                                                        C.CARGOEMPRESA,
                                                        C.CODCARGOEMPRESA,
                                                        VIN.GRADO,
                                                        CE.CARGOEMPRESA ,
                                                        VIN.CODENCARGO,
                                                        VIN.GRADOENCARGO,
                                                         L.NUMCUENTA,
                                                         b.CODBANCO,
                                                        B.BANCO,
                                                        L.CODNOMINA,
                                                        VIN.CODEMPLEADO,
                                                        L.NUMVINCULACION,
                                                        VIN.BASICOENCARGO,
                                                        VIN.BASICO                                                        
                                                        ORDER BY
                                                        E.EMPLEADO
                                                        ";


                            break;


                        // Same query in Oracle syntax: SUBSTR over TO_CHAR for year and month,
                        // FETCH FIRST 1 ROWS ONLY in place of TOP 1, no DBO prefix on the
                        // function, and || in place of + to append the % wildcard. A change to the
                        // columns, filters or grouping in one branch needs the same change in the
                        // other.
                        case EnumTipoBD.Oracle:
                            cmdTransaccionFACTURA.CommandText = @"
                                                     SELECT  
                                                     SUBSTR(TO_CHAR(L.CODNOMINA), 1, 4) AS Año,
                                                     SUBSTR(TO_CHAR(L.CODNOMINA), 5, 2) AS Mes,
                                                     E.NUMDOCUMENTO,
                                                     E.EMPLEADO,
                                                     C.CARGOEMPRESA,
                                                     C.CODCARGOEMPRESA,
                                                     VIN.GRADO,
                                                     CE.CARGOEMPRESA CARGOENCARGO,
                                                     VIN.CODENCARGO,
                                                     VIN.GRADOENCARGO,
                                                     (SELECT EMAILPERSONAL FROM EMPLEADO_TPP  WHERE CODEMPLEADO = VIN.CODEMPLEADO) CORREO,
                                                     L.NUMCUENTA,
                                                     b.CODBANCO,
                                                     B.BANCO,
                                                     (SELECT FONDO 
                                                     FROM EMPLEADOSPORFONDO_VRBS 
                                                     WHERE CODEMPLEADO = VIN.CODEMPLEADO 
                                                     AND CODFONDOTIPO = 1 
                                                     FETCH FIRST 1 ROWS ONLY) EPS,
                                                     (SELECT FONDO 
                                                     FROM EMPLEADOSPORFONDO_VRBS 
                                                     WHERE CODEMPLEADO = VIN.CODEMPLEADO 
                                                     AND CODFONDOTIPO = 2 
                                                     FETCH FIRST 1 ROWS ONLY) PENSION,
                                                     (CASE WHEN VIN.BASICOENCARGO  IS NULL or vin.BASICOENCARGO = '0' THEN VIN.BASICO ELSE VIN.BASICOENCARGO END) BASICO,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRDIATRA') AS DIATRA,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRSAL') AS SAL,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRBONDIR') AS BONDIR,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRBONREC') AS BONREC,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRBONSER') AS BONSER,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRINCENFAS') AS INCENFAS,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRINCENFCO') AS INCENFCO,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRINCENFPR') AS INCENFPR,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRLICLUTO') AS LICLUTO,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRLICMAT') AS LICMAT,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRLICPAT') AS LICPAT,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRPERREM') AS PERREM,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRRECCOO') AS RECCOO,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRPRIVAC') AS PRIVAC,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRPRITECN') AS PRITECN,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRPRITECS') AS PRITECS,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRRELBORE') AS RELBORE,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRRELPRVA') AS RELPRVA,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRRELSUVA') AS RELSUVA,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRSUEVAC') AS SUEVAC,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRFONSOL') AS FONSOL,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRFONSOL1') AS FONSOL1,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRFONSOL2') AS FONSOL2,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRPENEMP') AS PENEMP,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRPENEMP1') AS PENEMP1,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRPENEMP2') AS PENEMP2,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRRETFTE') AS RETFTE,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRRETFTEV') AS RETFTEV,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRSALUD') AS SALUD,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRSALUD1') AS SALUD1,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRSALUD2') AS SALUD2,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADREMBJUD') AS EMBJUD,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRAFCAVV') AS AFCAVV,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRAFCBCO') AS AFCBCO,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRAFCBBVA') AS AFCBBVA,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRAFCOME') AS AFCOME,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRAFCCAJ') AS AFCCAJ,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRAFCCOL') AS AFCCOL,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRAFCDAV') AS AFCDAV,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRAFCITA') AS AFCITA,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRAVPSKA') AS AVPSKA,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRAVPPOR') AS AVPPOR,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRAVPPRO') AS AVPPRO,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRLIBBAN') AS LIBBAN,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRLIBDAV') AS LIBDAV,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRLIBOCC') AS LIBOCC,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRLIBPIC') AS LIBPIC,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRLIBCAP') AS LIBCAP,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRLIBFIDE') AS LIBFIDE,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRLIBCOMP') AS LIBCOMP,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRLIBCOOP') AS LIBCOOP,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRLIBCOS') AS LIBCOS,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRLIBFAVI') AS LIBFAVI,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRAHOFAV') AS AHOFAV,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRAPACOOP') AS APACOOP,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRAPESTCO') AS APESTCO,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRAPOCOS') AS APOCOS,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRAPOFAV') AS APOFAV,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRCUOSOF') AS CUOSOF,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRPLANREC') AS PLANREC,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRPLANOLI') AS PLANOLI,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRPOLEXEF') AS POLEXEF,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRPOLEMI') AS POLEMI,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRPROFAM') AS PROFAM,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRPROMAN') AS PROMAN,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRPROPRE') AS PROPRE,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRPROPMAS') AS PROPMAS,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRPROVIP') AS PROVIP,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADREMERMED') AS EMERMED,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADREMERINC') AS EMERINC,
                                                     SumaColeccionXNomina_FRCL(L.NUMVINCULACION, L.CODNOMINA, 11,'ADRASONES') AS ASONES
                                                     FROM EMPLEADO_VIPP E 
                                                     INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO=E.CODEMPLEADO
                                                     INNER JOIN VINCULACIONDET_TPP VIN ON VIN.NUMVINCULACION=V.NUMVINCULACION
                                                     INNER JOIN LIQUIDACIONBASE_TCL L ON L.NUMVINCULACION=VIN.NUMVINCULACION AND L.VINCULACIONDET=VIN.VINCULACIONDET
                                                     INNER JOIN LIQUIDACION_TCL LQ ON LQ.CODNOMINA=L.CODNOMINA AND LQ.NUMVINCULACION=L.NUMVINCULACION AND LQ.VINCULACIONDET=L.VINCULACIONDET
                                                     INNER JOIN CARGOEMPRESA_TPP C ON C.CODCARGOEMPRESA=VIN.CODCARGOEMPRESA
                                                     LEFT JOIN CARGOEMPRESA_TPP CE ON CE.CODCARGOEMPRESA=VIN.CODENCARGO
                                                     INNER JOIN DEPENDENCIA_TEO D ON D.CODDEPENDENCIA=VIN.CODDEPENDENCIA
                                                     LEFT JOIN DEPENDENCIA_TEO DE ON DE.CODDEPENDENCIA=VIN.CodDependenciaEncargo
                                                     LEFT JOIN BANCO_TH B ON L.CODBANCO=B.CODBANCO
                                                     WHERE 
                                                     L.CODNOMINA =" + Motor.CrearParam(cmdTransaccionFACTURA, "Liquidacion") + @"
                                                     AND VIN.CODEMPLEADO BETWEEN " + Motor.CrearParam(cmdTransaccionFACTURA, "EmpleadoIni") + " AND " + Motor.CrearParam(cmdTransaccionFACTURA, "EmpleadoFin") + @"
                                                     AND VIN.CODCENTROCOSTO LIKE  " + Motor.CrearParam(cmdTransaccionFACTURA, "CentroCosto") + @" || '%'
                                                       AND EXISTS(SELECT 'X' FROM ESQUEMAGRUPODET_TCL E,GRUPOPROCEDENCIADET_TCL P
                                                         WHERE E.CODESQUEMA=VIN.CODESQUEMA
                                                         AND P.CODPROCEDENCIA=LQ.CODPROCEDENCIA
                                                         AND E.CODESQUEMAGRUPO=  " + Motor.CrearParam(cmdTransaccionFACTURA, "Esquemas") + @"
                                                         AND P.CODGRUPOPROCEDENCIA=  " + Motor.CrearParam(cmdTransaccionFACTURA, "Procedencias") + @")
                                                     GROUP BY 
                                                     E.NUMDOCUMENTO,
                                                     E.EMPLEADO,
                                                     C.CARGOEMPRESA,
                                                     C.CODCARGOEMPRESA,
                                                     VIN.GRADO,
                                                     CE.CARGOEMPRESA ,
                                                     VIN.CODENCARGO,
                                                     VIN.GRADOENCARGO,
                                                     L.NUMCUENTA,
                                                     b.CODBANCO,
                                                     B.BANCO,
                                                     L.CODNOMINA,
                                                     VIN.CODEMPLEADO,
                                                     L.NUMVINCULACION,
                                                     VIN.BASICOENCARGO,
                                                     VIN.BASICO                                                        
                                                     ORDER BY
                                                     E.EMPLEADO
                                                    ";
                            break;


                    }

                    // XML parameter positions map to query parameters: 0 payroll code, 1
                    // cost-centre prefix, 2 scheme group, 3 origin group, 4 and 5 the lower and
                    // upper employee codes, both included by BETWEEN. Values arrive as returned by
                    // ResultadoParametro, a string unless the parameter is typed F. Because % is
                    // appended, a cost-centre value of 01 matches 01, 010 and 0123.
                    Motor.ValorParam(cmdTransaccionFACTURA, "Liquidacion", ResultadoParametro(0));
                    Motor.ValorParam(cmdTransaccionFACTURA, "CentroCosto", ResultadoParametro(1));
                    Motor.ValorParam(cmdTransaccionFACTURA, "Esquemas", ResultadoParametro(2));
                    Motor.ValorParam(cmdTransaccionFACTURA, "Procedencias", ResultadoParametro(3));
                    Motor.ValorParam(cmdTransaccionFACTURA, "EmpleadoIni", ResultadoParametro(4));
                    Motor.ValorParam(cmdTransaccionFACTURA, "EmpleadoFin", ResultadoParametro(5));
                    // CommandTimeout is in seconds, so 10000 lets the query run for about 2.8
                    // hours; each result row calls the summing function once for each of its 71
                    // concept columns.
                    cmdTransaccionFACTURA.CommandTimeout = 10000;
                    #endregion


                    // Rows are streamed and written as they arrive. The reader stays open while
                    // the sheet, the totals row and the styles are built, and the workbook is
                    // saved only after the reader and command are disposed.
                    using (IDataReader drFACTURA = cmdTransaccionFACTURA.ExecuteReader())
                    {
                        // Each pass writes one employee row across columns 1 to 90, then adds that
                        // row's values to the instance accumulators.
                        while (drFACTURA.Read())
                        {
                            // Column cursor for the current row; every write advances it by one,
                            // so the write order alone decides which header each value sits under.
                            int iColeccion = 1;
                            j++;

                            // Progress is reported on the first row and then on every 500th row
                            // (500, 1000, 1500), which keeps status writes to a handful per run.
                            if (j == 1 || j % 500 == 0)
                                this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Fila: " + j.ToString());

                            // ITEM column: the running count j, so rows are numbered 1, 2, 3 in
                            // the query's name order.
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(j.ToString())));
                            // A numeric document number is written as a number cell (Truncate drops
                            // any fractional part); one with letters or separators is written as text.
                            decimal dNumDocumento;
                            if (decimal.TryParse(drFACTURA.GetValue(drFACTURA.GetOrdinal("NUMDOCUMENTO")).ToString(), out dNumDocumento))
                                sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(dNumDocumento));
                            else
                                sl.SetCellValue(filaInicial, iColeccion++, drFACTURA.GetValue(drFACTURA.GetOrdinal("NUMDOCUMENTO")).ToString());
                            // Text columns 3 to 15 use ToString on the reader value, so a NULL
                            // becomes empty text in the cell instead of stopping the run.
                            sl.SetCellValue(filaInicial, iColeccion++, drFACTURA.GetValue(drFACTURA.GetOrdinal("EMPLEADO")).ToString());
                            sl.SetCellValue(filaInicial, iColeccion++, drFACTURA.GetValue(drFACTURA.GetOrdinal("CARGOEMPRESA")).ToString());
                            sl.SetCellValue(filaInicial, iColeccion++, drFACTURA.GetValue(drFACTURA.GetOrdinal("CODCARGOEMPRESA")).ToString());
                            sl.SetCellValue(filaInicial, iColeccion++, drFACTURA.GetValue(drFACTURA.GetOrdinal("GRADO")).ToString());
                            // Columns 7 to 9 describe the encargo post; CARGOENCARGO comes from a
                            // left join, so an employee with no encargo shows empty text here.
                            sl.SetCellValue(filaInicial, iColeccion++, drFACTURA.GetValue(drFACTURA.GetOrdinal("CARGOENCARGO")).ToString());
                            sl.SetCellValue(filaInicial, iColeccion++, drFACTURA.GetValue(drFACTURA.GetOrdinal("CODENCARGO")).ToString());
                            sl.SetCellValue(filaInicial, iColeccion++, drFACTURA.GetValue(drFACTURA.GetOrdinal("GRADOENCARGO")).ToString());
                            sl.SetCellValue(filaInicial, iColeccion++, drFACTURA.GetValue(drFACTURA.GetOrdinal("CORREO")).ToString());
                            // The account number is written as text, which keeps any leading zeros
                            // a numeric cell would drop.
                            sl.SetCellValue(filaInicial, iColeccion++, drFACTURA.GetValue(drFACTURA.GetOrdinal("NUMCUENTA")).ToString());
                            // CODBANCO and BANCO come from a left join on the bank table, so an
                            // account code without a matching bank row gives empty text in both
                            // columns.
                            sl.SetCellValue(filaInicial, iColeccion++, drFACTURA.GetValue(drFACTURA.GetOrdinal("CODBANCO")).ToString());
                            sl.SetCellValue(filaInicial, iColeccion++, drFACTURA.GetValue(drFACTURA.GetOrdinal("BANCO")).ToString());

                            // EPS and pension fund names come from the two scalar subqueries, the
                            // fund of type 1 and the fund of type 2 for the employee.
                            sl.SetCellValue(filaInicial, iColeccion++, drFACTURA.GetValue(drFACTURA.GetOrdinal("EPS")).ToString());
                            sl.SetCellValue(filaInicial, iColeccion++, drFACTURA.GetValue(drFACTURA.GetOrdinal("PENSION")).ToString());
                            // BASICO is the encargo base when it is neither NULL nor '0',
                            // otherwise the regular base; with 2,000,000 regular and 2,600,000
                            // encargo the cell shows 2,600,000. Numeric cells from here on parse
                            // the value's text with decimal.Parse and then truncate, so 1500000.75
                            // is written as 1500000. A NULL here yields empty text, which
                            // decimal.Parse rejects, so the run ends as Error.
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("BASICO")).ToString())));
                            // Days worked is written as a number but, like BASICO, is left out of
                            // TotDev and of every grand total.
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("DIATRA")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("SAL")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("BONDIR")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("BONREC")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("BONSER")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("INCENFAS")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("INCENFCO")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("INCENFPR")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("LICLUTO")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("LICMAT")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("LICPAT")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("PERREM")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("RECCOO")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("PRIVAC")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("PRITECN")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("PRITECS")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("RELBORE")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("RELPRVA")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("RELSUVA")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("SUEVAC")).ToString())));

                            // TOTAL DEVENGOS for this row: the 19 earnings of columns 18 to 36,
                            // each read again through GetValor so NULL counts as zero and
                            // fractions are dropped the same way as in the cells. Example: SAL
                            // 2,400,000.60 and PRIVAC 350,000 with every other earning zero gives
                            // 2,400,000 + 350,000 = 2,750,000.
                            decimal TotDev = GetValor(drFACTURA, "SAL") + 
                                            GetValor(drFACTURA, "BONDIR") + 
                                            GetValor(drFACTURA, "BONREC") + 
                                            GetValor(drFACTURA, "BONSER") + 
                                            GetValor(drFACTURA, "INCENFAS") + 
                                            GetValor(drFACTURA, "INCENFCO") + 
                                            GetValor(drFACTURA, "INCENFPR") + 
                                            GetValor(drFACTURA, "LICLUTO") + 
                                            GetValor(drFACTURA, "LICMAT") + 
                                            GetValor(drFACTURA, "LICPAT") + 
                                            GetValor(drFACTURA, "PERREM") +
                                            GetValor(drFACTURA, "RECCOO") +
                                            GetValor(drFACTURA, "PRIVAC") +
                                            GetValor(drFACTURA, "PRITECN") +
                                            GetValor(drFACTURA, "PRITECS") +
                                            GetValor(drFACTURA, "RELBORE") +
                                            GetValor(drFACTURA, "RELPRVA") +
                                            GetValor(drFACTURA, "RELSUVA") +
                                            GetValor(drFACTURA, "SUEVAC");
                            // Written to column 37, right after SUEVAC; iColeccion must be 37 at
                            // this point for the value to sit under its header.
                            sl.SetCellValue(filaInicial, iColeccion++, TotDev);

                            // Deduction columns 38 to 88 follow in the same order as their headers
                            // and as the terms of the TotDed sum below.
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("FONSOL")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("FONSOL1")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("FONSOL2")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("PENEMP")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("PENEMP1")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("PENEMP2")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("RETFTE")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("RETFTEV")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("SALUD")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("SALUD1")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("SALUD2")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("EMBJUD")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("AFCAVV")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("AFCBCO")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("AFCBBVA")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("AFCOME")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("AFCCAJ")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("AFCCOL")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("AFCDAV")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("AFCITA")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("AVPSKA")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("AVPPOR")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("AVPPRO")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("LIBBAN")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("LIBDAV")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("LIBOCC")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("LIBPIC")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("LIBCAP")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("LIBFIDE")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("LIBCOMP")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("LIBCOOP")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("LIBCOS")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("LIBFAVI")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("AHOFAV")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("APACOOP")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("APESTCO")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("APOCOS")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("APOFAV")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("CUOSOF")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("PLANREC")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("PLANOLI")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("POLEXEF")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("POLEMI")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("PROFAM")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("PROMAN")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("PROPRE")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("PROPMAS")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("PROVIP")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("EMERMED")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("EMERINC")).ToString())));
                            sl.SetCellValue(filaInicial, iColeccion++, Math.Truncate(decimal.Parse(drFACTURA.GetValue(drFACTURA.GetOrdinal("ASONES")).ToString())));


                            // TOTAL DEDUCCIONES for this row: all 51 deduction columns through
                            // GetValor. Example: FONSOL 30,000, PENEMP 120,000, SALUD 120,000 and
                            // RETFTE 210,000, with the rest zero, gives 480,000.
                            decimal TotDed = 
                                            GetValor(drFACTURA, "FONSOL") +
                                            GetValor(drFACTURA, "FONSOL1") +
                                            GetValor(drFACTURA, "FONSOL2") +
                                            GetValor(drFACTURA, "PENEMP") +
                                            GetValor(drFACTURA, "PENEMP1") +
                                            GetValor(drFACTURA, "PENEMP2") +
                                            GetValor(drFACTURA, "RETFTE") +
                                            GetValor(drFACTURA, "RETFTEV") +
                                            GetValor(drFACTURA, "SALUD") +
                                            GetValor(drFACTURA, "SALUD1") +
                                            GetValor(drFACTURA, "SALUD2") +
                                            GetValor(drFACTURA, "EMBJUD") +
                                            GetValor(drFACTURA, "AFCAVV") +
                                            GetValor(drFACTURA, "AFCBCO") +
                                            GetValor(drFACTURA, "AFCBBVA") +
                                            GetValor(drFACTURA, "AFCOME") +
                                            GetValor(drFACTURA, "AFCCAJ") +
                                            GetValor(drFACTURA, "AFCCOL") +
                                            GetValor(drFACTURA, "AFCDAV") +
                                            GetValor(drFACTURA, "AFCITA") +
                                            GetValor(drFACTURA, "AVPSKA") +
                                            GetValor(drFACTURA, "AVPPOR") +
                                            GetValor(drFACTURA, "AVPPRO") +
                                            GetValor(drFACTURA, "LIBBAN") +
                                            GetValor(drFACTURA, "LIBDAV") +
                                            GetValor(drFACTURA, "LIBOCC") +
                                            GetValor(drFACTURA, "LIBPIC") +
                                            GetValor(drFACTURA, "LIBCAP") +
                                            GetValor(drFACTURA, "LIBFIDE") +
                                            GetValor(drFACTURA, "LIBCOMP") +
                                            GetValor(drFACTURA, "LIBCOOP") +
                                            GetValor(drFACTURA, "LIBCOS") +
                                            GetValor(drFACTURA, "LIBFAVI") +
                                            GetValor(drFACTURA, "AHOFAV") +
                                            GetValor(drFACTURA, "APACOOP") +
                                            GetValor(drFACTURA, "APESTCO") +
                                            GetValor(drFACTURA, "APOCOS") +
                                            GetValor(drFACTURA, "APOFAV") +
                                            GetValor(drFACTURA, "CUOSOF") +
                                            GetValor(drFACTURA, "PLANREC") +
                                            GetValor(drFACTURA, "PLANOLI") +
                                            GetValor(drFACTURA, "POLEXEF") +
                                            GetValor(drFACTURA, "POLEMI") +
                                            GetValor(drFACTURA, "PROFAM") +
                                            GetValor(drFACTURA, "PROMAN") +
                                            GetValor(drFACTURA, "PROPRE") +
                                            GetValor(drFACTURA, "PROPMAS") +
                                            GetValor(drFACTURA, "PROVIP") +
                                            GetValor(drFACTURA, "EMERMED") +
                                            GetValor(drFACTURA, "EMERINC") +
                                            GetValor(drFACTURA, "ASONES")
                                            ;

                            // Written to column 89, right after ASONES in column 88.
                            sl.SetCellValue(filaInicial, iColeccion++, TotDed);

                            // Net for the row; with 2,750,000 earned and 480,000 deducted the cell
                            // shows 2,270,000. When deductions exceed earnings the result is
                            // negative and is written and added to the grand net as is.
                            decimal NetAGirar = TotDev - TotDed;
                            sl.SetCellValue(filaInicial, iColeccion++, NetAGirar);

                            // The grand net is accumulated row by row here rather than recomputed
                            // from the accumulators after the loop.
                            dTotalNeto += NetAGirar;

                            // Advances to the next sheet row; once the loop ends this is the row
                            // that receives TOTALES.
                            filaInicial++;

                            // Per-concept accumulators for the TOTALES row, read through GetValor
                            // so each addend matches the truncated value written in the cell above
                            // for non-NULL values.
                            tBASICO += GetValor(drFACTURA, "BASICO");
                            tDIATRA += GetValor(drFACTURA, "DIATRA");
                            tSAL += GetValor(drFACTURA, "SAL");
                            tBONDIR += GetValor(drFACTURA, "BONDIR");
                            tBONREC += GetValor(drFACTURA, "BONREC");
                            tBONSER += GetValor(drFACTURA, "BONSER");
                            tINCENFAS += GetValor(drFACTURA, "INCENFAS");
                            tINCENFCO += GetValor(drFACTURA, "INCENFCO");
                            tINCENFPR += GetValor(drFACTURA, "INCENFPR");
                            tLICLUTO += GetValor(drFACTURA, "LICLUTO");
                            tLICMAT += GetValor(drFACTURA, "LICMAT");
                            tLICPAT += GetValor(drFACTURA, "LICPAT");
                            tPERREM += GetValor(drFACTURA, "PERREM");
                            tRECCOO += GetValor(drFACTURA, "RECCOO");
                            tPRIVAC += GetValor(drFACTURA, "PRIVAC");
                            tPRITECN += GetValor(drFACTURA, "PRITECN");
                            tPRITECS += GetValor(drFACTURA, "PRITECS");
                            tRELBORE += GetValor(drFACTURA, "RELBORE");
                            tRELPRVA += GetValor(drFACTURA, "RELPRVA");
                            tRELSUVA += GetValor(drFACTURA, "RELSUVA");
                            tSUEVAC += GetValor(drFACTURA, "SUEVAC");
                            tFONSOL += GetValor(drFACTURA, "FONSOL");
                            tFONSOL1 += GetValor(drFACTURA, "FONSOL1");
                            tFONSOL2 += GetValor(drFACTURA, "FONSOL2");
                            tPENEMP += GetValor(drFACTURA, "PENEMP");
                            tPENEMP1 += GetValor(drFACTURA, "PENEMP1");
                            tPENEMP2 += GetValor(drFACTURA, "PENEMP2");
                            tRETFTE += GetValor(drFACTURA, "RETFTE");
                            tRETFTEV += GetValor(drFACTURA, "RETFTEV");
                            tSALUD += GetValor(drFACTURA, "SALUD");
                            tSALUD1 += GetValor(drFACTURA, "SALUD1");
                            tSALUD2 += GetValor(drFACTURA, "SALUD2");
                            tEMBJUD += GetValor(drFACTURA, "EMBJUD");
                            tAFCAVV += GetValor(drFACTURA, "AFCAVV");
                            tAFCBCO += GetValor(drFACTURA, "AFCBCO");
                            tAFCBBVA += GetValor(drFACTURA, "AFCBBVA");
                            tAFCOME += GetValor(drFACTURA, "AFCOME");
                            tAFCCAJ += GetValor(drFACTURA, "AFCCAJ");
                            tAFCCOL += GetValor(drFACTURA, "AFCCOL");
                            tAFCDAV += GetValor(drFACTURA, "AFCDAV");
                            tAFCITA += GetValor(drFACTURA, "AFCITA");
                            tAVPSKA += GetValor(drFACTURA, "AVPSKA");
                            tAVPPOR += GetValor(drFACTURA, "AVPPOR");
                            tAVPPRO += GetValor(drFACTURA, "AVPPRO");
                            tLIBBAN += GetValor(drFACTURA, "LIBBAN");
                            tLIBDAV += GetValor(drFACTURA, "LIBDAV");
                            tLIBOCC += GetValor(drFACTURA, "LIBOCC");
                            tLIBPIC += GetValor(drFACTURA, "LIBPIC");
                            tLIBCAP += GetValor(drFACTURA, "LIBCAP");
                            tLIBFIDE += GetValor(drFACTURA, "LIBFIDE");
                            tLIBCOMP += GetValor(drFACTURA, "LIBCOMP");
                            tLIBCOOP += GetValor(drFACTURA, "LIBCOOP");
                            tLIBCOS += GetValor(drFACTURA, "LIBCOS");
                            tLIBFAVI += GetValor(drFACTURA, "LIBFAVI");
                            tAHOFAV += GetValor(drFACTURA, "AHOFAV");
                            tAPACOOP += GetValor(drFACTURA, "APACOOP");
                            tAPESTCO += GetValor(drFACTURA, "APESTCO");
                            tAPOCOS += GetValor(drFACTURA, "APOCOS");
                            tAPOFAV += GetValor(drFACTURA, "APOFAV");
                            tCUOSOF += GetValor(drFACTURA, "CUOSOF");
                            tPLANREC += GetValor(drFACTURA, "PLANREC");
                            tPLANOLI += GetValor(drFACTURA, "PLANOLI");
                            tPOLEXEF += GetValor(drFACTURA, "POLEXEF");
                            tPOLEMI += GetValor(drFACTURA, "POLEMI");
                            tPROFAM += GetValor(drFACTURA, "PROFAM");
                            tPROMAN += GetValor(drFACTURA, "PROMAN");
                            tPROPRE += GetValor(drFACTURA, "PROPRE");
                            tPROPMAS += GetValor(drFACTURA, "PROPMAS");
                            tPROVIP += GetValor(drFACTURA, "PROVIP");
                            tEMERMED += GetValor(drFACTURA, "EMERMED");
                            tEMERINC += GetValor(drFACTURA, "EMERINC");
                            tASONES += GetValor(drFACTURA, "ASONES");
                        }

                        // The TOTALES row sits directly below the last employee, or on row 10 with
                        // every total zero when the query returned no rows. Column 1 holds the
                        // label, columns 2 to 15 stay empty, and i jumps to 16 so each total lands
                        // under its concept.
                        int i = 1;
                        sl.SetCellValue(filaInicial, i++, "TOTALES");
                        i = 16;
                        sl.SetCellValue(filaInicial, i++, tBASICO);
                        sl.SetCellValue(filaInicial, i++, tDIATRA);
                        sl.SetCellValue(filaInicial, i++, tSAL);
                        sl.SetCellValue(filaInicial, i++, tBONDIR);
                        sl.SetCellValue(filaInicial, i++, tBONREC);
                        sl.SetCellValue(filaInicial, i++, tBONSER);
                        sl.SetCellValue(filaInicial, i++, tINCENFAS);
                        sl.SetCellValue(filaInicial, i++, tINCENFCO);
                        sl.SetCellValue(filaInicial, i++, tINCENFPR);
                        sl.SetCellValue(filaInicial, i++, tLICLUTO);
                        sl.SetCellValue(filaInicial, i++, tLICMAT);
                        sl.SetCellValue(filaInicial, i++, tLICPAT);
                        sl.SetCellValue(filaInicial, i++, tPERREM);
                        sl.SetCellValue(filaInicial, i++, tRECCOO);
                        sl.SetCellValue(filaInicial, i++, tPRIVAC);
                        sl.SetCellValue(filaInicial, i++, tPRITECN);
                        sl.SetCellValue(filaInicial, i++, tPRITECS);
                        sl.SetCellValue(filaInicial, i++, tRELBORE);
                        sl.SetCellValue(filaInicial, i++, tRELPRVA);
                        sl.SetCellValue(filaInicial, i++, tRELSUVA);
                        sl.SetCellValue(filaInicial, i++, tSUEVAC);
                        // Column 37 total: the sum of the 19 earnings accumulators, equal to
                        // adding every row's TOTAL DEVENGOS because both use the same GetValor
                        // values.
                        sl.SetCellValue(filaInicial, i++, tSAL+ tBONDIR+ tBONREC+ tBONSER+ tINCENFAS+ tINCENFCO+ tINCENFPR+ tLICLUTO+ tLICMAT+ tLICPAT+ tPERREM+ tRECCOO+ tPRIVAC+ tPRITECN+ tPRITECS+ tRELBORE+ tRELPRVA+ tRELSUVA+ tSUEVAC);
                        // Deduction totals for columns 38 to 88, in the same order as the headers
                        // and the data rows.
                        sl.SetCellValue(filaInicial, i++, tFONSOL);
                        sl.SetCellValue(filaInicial, i++, tFONSOL1);
                        sl.SetCellValue(filaInicial, i++, tFONSOL2);
                        sl.SetCellValue(filaInicial, i++, tPENEMP);
                        sl.SetCellValue(filaInicial, i++, tPENEMP1);
                        sl.SetCellValue(filaInicial, i++, tPENEMP2);
                        sl.SetCellValue(filaInicial, i++, tRETFTE);
                        sl.SetCellValue(filaInicial, i++, tRETFTEV);
                        sl.SetCellValue(filaInicial, i++, tSALUD);
                        sl.SetCellValue(filaInicial, i++, tSALUD1);
                        sl.SetCellValue(filaInicial, i++, tSALUD2);
                        sl.SetCellValue(filaInicial, i++, tEMBJUD);
                        sl.SetCellValue(filaInicial, i++, tAFCAVV);
                        sl.SetCellValue(filaInicial, i++, tAFCBCO);
                        sl.SetCellValue(filaInicial, i++, tAFCBBVA);
                        sl.SetCellValue(filaInicial, i++, tAFCOME);
                        sl.SetCellValue(filaInicial, i++, tAFCCAJ);
                        sl.SetCellValue(filaInicial, i++, tAFCCOL);
                        sl.SetCellValue(filaInicial, i++, tAFCDAV);
                        sl.SetCellValue(filaInicial, i++, tAFCITA);
                        sl.SetCellValue(filaInicial, i++, tAVPSKA);
                        sl.SetCellValue(filaInicial, i++, tAVPPOR);
                        sl.SetCellValue(filaInicial, i++, tAVPPRO);
                        sl.SetCellValue(filaInicial, i++, tLIBBAN);
                        sl.SetCellValue(filaInicial, i++, tLIBDAV);
                        sl.SetCellValue(filaInicial, i++, tLIBOCC);
                        sl.SetCellValue(filaInicial, i++, tLIBPIC);
                        sl.SetCellValue(filaInicial, i++, tLIBCAP);
                        sl.SetCellValue(filaInicial, i++, tLIBFIDE);
                        sl.SetCellValue(filaInicial, i++, tLIBCOMP);
                        sl.SetCellValue(filaInicial, i++, tLIBCOOP);
                        sl.SetCellValue(filaInicial, i++, tLIBCOS);
                        sl.SetCellValue(filaInicial, i++, tLIBFAVI);
                        sl.SetCellValue(filaInicial, i++, tAHOFAV);
                        sl.SetCellValue(filaInicial, i++, tAPACOOP);
                        sl.SetCellValue(filaInicial, i++, tAPESTCO);
                        sl.SetCellValue(filaInicial, i++, tAPOCOS);
                        sl.SetCellValue(filaInicial, i++, tAPOFAV);
                        sl.SetCellValue(filaInicial, i++, tCUOSOF);
                        sl.SetCellValue(filaInicial, i++, tPLANREC);
                        sl.SetCellValue(filaInicial, i++, tPLANOLI);
                        sl.SetCellValue(filaInicial, i++, tPOLEXEF);
                        sl.SetCellValue(filaInicial, i++, tPOLEMI);
                        sl.SetCellValue(filaInicial, i++, tPROFAM);
                        sl.SetCellValue(filaInicial, i++, tPROMAN);
                        sl.SetCellValue(filaInicial, i++, tPROPRE);
                        sl.SetCellValue(filaInicial, i++, tPROPMAS);
                        sl.SetCellValue(filaInicial, i++, tPROVIP);
                        sl.SetCellValue(filaInicial, i++, tEMERMED);
                        sl.SetCellValue(filaInicial, i++, tEMERINC);
                        sl.SetCellValue(filaInicial, i++, tASONES);

                        // Column 89 total: the sum of the 51 deduction accumulators; after this
                        // write i is 90.
                        decimal tTotDed = tFONSOL + tFONSOL1 + tFONSOL2 + tPENEMP + tPENEMP1 + tPENEMP2 + tRETFTE + tRETFTEV + tSALUD + tSALUD1 + tSALUD2 + tEMBJUD + tAFCAVV + tAFCBCO + tAFCBBVA + tAFCOME + tAFCCAJ + tAFCCOL + tAFCDAV + tAFCITA + tAVPSKA + tAVPPOR + tAVPPRO + tLIBBAN + tLIBDAV + tLIBOCC + tLIBPIC + tLIBCAP + tLIBFIDE + tLIBCOMP + tLIBCOOP + tLIBCOS + tLIBFAVI + tAHOFAV + tAPACOOP + tAPESTCO + tAPOCOS + tAPOFAV + tCUOSOF + tPLANREC + tPLANOLI + tPOLEXEF + tPOLEMI + tPROFAM + tPROMAN + tPROPRE + tPROPMAS + tPROVIP + tEMERMED + tEMERINC + tASONES;
                        sl.SetCellValue(filaInicial, i++, tTotDed);

                        // Column 90 is written by fixed index with the accumulated net. Since each
                        // row's net is its earnings minus its deductions, this equals the column
                        // 37 total minus the column 89 total.
                        sl.SetCellValue(filaInicial, 90, dTotalNeto);
                        // Bold for the totals row, applied after its values are written.
                        sl.SetRowStyle(filaInicial, style);

                        // Range C3:D4 (rows 3 and 4, columns 3 and 4) gets the 22-point title
                        // style, covering both labels and both values.
                        sl.SetCellStyle(3, 3, 4, 4, titleStyle);

                        // Bold for the DATOS caption in A8.
                        sl.SetCellStyle(8, 1, style);


                        // Black fill with white bold text, used on the data headers in row 9
                        // columns 1 to 17 and on row 8 from column 38 to 90, the band under the
                        // DEDUCCIONES caption.
                        SLStyle estiloDevengos = sl.CreateStyle();
                        estiloDevengos.Font.Bold = true;
                        estiloDevengos.Font.FontColor = System.Drawing.Color.White;
                        estiloDevengos.Fill.SetPattern(PatternValues.Solid, System.Drawing.Color.Black, System.Drawing.Color.Black);

                        // Light grey bold style for the whole earnings block, rows 8 and 9 from
                        // column 18 to 37.
                        SLStyle estiloDetalle = sl.CreateStyle();
                        estiloDetalle.Font.Bold = true;
                        estiloDetalle.Fill.SetPattern(PatternValues.Solid, System.Drawing.Color.LightGray, System.Drawing.Color.LightGray);

                        // Grey fill with white bold text for the deduction headers in row 9,
                        // columns 38 to 90.
                        SLStyle estiloDed = sl.CreateStyle();
                        estiloDed.Font.Bold = true;
                        estiloDed.Font.FontColor = System.Drawing.Color.White;
                        estiloDed.Fill.SetPattern(PatternValues.Solid, System.Drawing.Color.Gray, System.Drawing.Color.Gray);

                        // The four header ranges do not overlap: row 9 columns 1 to 17, row 8
                        // columns 38 to 90, rows 8 and 9 columns 18 to 37, and row 9 columns 38 to
                        // 90.
                        sl.SetCellStyle(9, 1, 9, 17, estiloDevengos);
                        sl.SetCellStyle(8, 38, 8, 90, estiloDevengos);

                        sl.SetCellStyle(8, 18, 9, 37, estiloDetalle);
                        sl.SetCellStyle(9, 38, 9, 90, estiloDed);
                        // Money format for columns 17 to 90, covering days worked, every earning
                        // and deduction, both totals and the net.
                        sl.SetColumnStyle(17, 90, styleMoney);
                        // Column widths are fitted after every value and style is in place, so
                        // they reflect the longest header or amount in each of the 90 columns.
                        sl.AutoFitColumn(1, 90);
                    }
                    // Saves the workbook to the path opened earlier; this runs after the reader
                    // and command are disposed and before the connection block ends.
                    sl.Save();
                    }


                    #endregion


                    // Tells the helper that generation has ended, after the workbook has been
                    // saved to disk.
                    this.prcHerramientas.TerminarGeneracionArchivo();

                    #region INSERTA ARCHIVO GENERADO

                    // The file is attached only when at least one row was read. With none, the
                    // saved sheet holding headers and a zero TOTALES row is not attached, yet the
                    // status below is still set to Terminado.
                    if (j > 0)
                        this.prcHerramientas.InsertarArchivo(bArchivoBase, this.CodPeticion, sArchivo);

                    #endregion

                    // Final success status, reached only when every earlier step finished without
                    // an exception.
                    this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");

                    }
                }
                catch (Exception e)
                {
                    // Logs the exception and stores its full text on the petition as Error.
                    // Nothing is rethrown, so the caller learns of a failure only through the
                    // petition status.
                    UtilHG.EventoCatch(e);
                    this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Error, e.ToString());
                }
            }
            finally
            {
                // Runs on success and on failure; the null check covers a failure before
                // CrearConnection assigned the field, and the state check closes a connection
                // still left open.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                {
                    cnBD.Close();
                }
            }
        }


        /// <summary>
        /// Stores the parameter XML, the petition code and both flags, builds a new PeticionBD
        /// replacing the one from the constructor, and sets the petition to Proceso with
        /// Iniciando...; Ejecutar reads all of these values, so this call must come first.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            this.sParamXML = ParamXML;
            this.CodPeticion = pCodPeticion;
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;
            this.bdPeticion = new PeticionBD(Motor);
            this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Parsed again by every ResultadoParametro call, so one run of Ejecutar parses it seven
        /// times: once for the period header and six times for the query parameters.
        /// </summary>
        String sParamXML = ""; // cadena XML del String que viene con todos los parametros

        // METODOS PARA OBTENER Y/O INICIALIZAR PARAMETROS //
        private decimal GetValor(IDataRecord dr, string campo)
        {

            // Reads the field by column name. DBNull becomes 0; any other value is converted to
            // decimal and truncated toward zero, so 1234.99 gives 1234 and -12.7 gives -12. The
            // row totals and every accumulator go through here, while the cells use decimal.Parse
            // on the value's text.
            object valor = dr[campo];

            if (valor == DBNull.Value)
                return 0;

            return Math.Truncate(Convert.ToDecimal(valor));
        }

        private object ResultadoParametro(int iIndex)
        {

            decimal decCod;
            string TipoDato;
            object valorFinal;


            // Loads the whole XML on each call. The expected shape is a PeticionReporte element
            // whose Params child lists Param elements, each with Cod, TipoDato and Valor children.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(sParamXML);

            // Takes the first PeticionReporte element found anywhere in the document.
            XmlNode xParent = doc.GetElementsByTagName("PeticionReporte")[0];
            // Picks the Param at position iIndex in document order. The position, not Cod,
            // identifies the parameter, so reordering Param elements changes which value binds to
            // which query parameter. An index past the last Param yields null and the next line
            // throws.
            XmlNode xVinculaciones = xParent.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must be numeric text, otherwise decimal.Parse throws and, because every call
            // comes from inside the try block of Ejecutar, the run ends as Error.
            decCod = decimal.Parse(xVinculaciones.SelectSingleNode("Cod").InnerText);
            TipoDato = xVinculaciones.SelectSingleNode("TipoDato").InnerText.ToString();

            // TipoDato F marks a date: Valor is parsed with the exact format yyyy/MM/dd, for
            // example 2024/03/31, and returned as a DateTime. With a null provider the current
            // culture applies, and each slash in the format stands for that culture's date
            // separator.
            if (TipoDato == "F")
            {
                valorFinal = DateTime.ParseExact(xVinculaciones.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            }
            else
            {
                // Any other TipoDato returns Valor as its raw string, which is how the payroll
                // code, the cost-centre prefix, both group codes and the employee range reach the
                // query and the period header.
                valorFinal = xVinculaciones.SelectSingleNode("Valor").InnerText.ToString();
            }

            return valorFinal;
        }

        // FIN METODOS PARA OBTENER Y/O INICIALIZAR PARAMETROS //
    }
}
