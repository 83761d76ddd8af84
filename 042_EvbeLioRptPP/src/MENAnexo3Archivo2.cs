/*
 * Builds a semicolon-separated flat report of employee assignments for one year and semester and
 * stores it against a request (petición). Inicializar must run first: it keeps the parameter XML,
 * the request code and the two flags that Ejecutar later reads, and it marks the request as in
 * process. Ejecutar reads year, semester and schema group from that XML through
 * ResultadoParametro. It then runs one SQL query that does most of the field shaping and streams
 * each row through HerramientasReportes, which starts, writes, finishes and stores the file.
 * Request state moves from Proceso through row progress to Terminado, or to Error when anything
 * inside Ejecutar throws.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml;

namespace EvbeLio.Rpt.PP
{
    /// <summary>
    /// One instance serves one request, since the values given to Inicializar live in fields that
    /// Ejecutar reads.
    /// </summary>
    public class MENAnexo3Archivo2 : BaseBD, IArchivosPLanos
    {
        #region VARIABLES LOCALES 

        /// <summary>
        /// Single writer for the whole run: generation start, every row, the finish and the storing
        /// all go through this instance.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Assigned by the using block in Ejecutar; the finally block checks it again so a
        /// connection still open is closed.
        /// </summary>
        private IDbConnection cnBD;
        private ReporteBD bdReporte;
        private PeticionBD bdPeticion;
        private UtilHG funcion;
        /// <summary>
        /// Request whose state Ejecutar updates; set only by Inicializar.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// Parameter XML, loaded again on each ResultadoParametro call.
        /// </summary>
        private string sParamXML = "";
        /// <summary>
        /// When true, each finished line passes through ReemplazarCaracteresEspeciales before it is
        /// written.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed to both inicializarGeneracionArchivo and InsertarArchivoPlano.
        /// </summary>
        private bool bArchivoBase;
        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// Builds the helpers on the shared Motor; Inicializar replaces bdPeticion with a new
        /// instance before the first state change.
        /// </summary>
        public MENAnexo3Archivo2(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            funcion = new UtilHG();
            
        }
        #endregion

        #region EJECUTAR
        /// <summary>
        /// Discards the argument and runs the parameterless overload, giving a single-object entry
        /// point.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();

        }
        /// <summary>
        /// Runs the whole generation on one connection; exceptions raised inside the try are caught
        /// and recorded on the request instead of being rethrown.
        /// </summary>
        public void Ejecutar()
        {
            // Report code and description handed to inicializarGeneracionArchivo.
            String reportCode = "MENAnexo3Archivo2";
            String description = "MENAnexo3Archivo2";
            string separador = ";";
            // Line count threaded through EscribirLinea: each call receives the value the previous
            // call returned.
            long iCounter = 0;
            StringBuilder linea = new StringBuilder();
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    // Must come before any EscribirLinea call and is paired with
                    // TerminarGeneracionArchivo after the loop.
                    prcHerramientas.inicializarGeneracionArchivo(reportCode, description, bArchivoBase);

                    // Year and semester are written as received, as text, into the first two
                    // fields of every line.
                    string numAnio = this.ResultadoParametro(0).ToString();
                    string numSemestre = this.ResultadoParametro(1).ToString();
                    decimal numCounter = 0;

                    using (var command = Motor.CrearCommand())
                    {
                          
                        // For each assignment (NumVinculacion) only the detail row with the latest
                        // FechaIni that overlaps the semester is taken: for semester 1 the window
                        // is 01/01 to 30/06 of the year, for any other value 01/07 to 31/12, and a
                        // null FechaFin counts as overlapping. Only schemas in the requested group
                        // qualify. The query also shapes fields: department padded to two digits,
                        // city '000' when OrdenTerritorial is 'D' else its last three characters,
                        // names trimmed and cut to 50, and codes remapped, e.g. CodArea 3 becomes
                        // 2, nivel 4 becomes 3, turno 3 becomes 2 and 4 becomes 3.
                        command.CommandText = " Select  lpad(Ciu.CodDepartamento,2,'0') as coddepartamento, decode(E.OrdenTerritorial,'D','000',substr(Ciu.CodCiudad,-3)) as codciudad, AliasNumero_FRTH('R16606TIPODOC',Emp.CodTipoDocumento) as codtipodocumento, Emp.NumDocumento as numdocumento, to_char(Emp.FechaNacimiento,'dd/mm/yyyy') as fechanacimiento, substr(trim(Emp.Apellido1),1,50) as apellido1, substr(trim(Emp.Apellido2),1,50) as apellido2, substr(trim(Emp.Nombre1),1,50) as nombre1, substr(trim(Emp.Nombre2),1,50) as nombre2, Emp.Sexo as sexo, to_char(Vin.FechaIngresoEmpresa,'dd/mm/yyyy') as fechaingreso, decode(VDe.CodArea,3,2,VDe.CodArea) as codarea, decode(VDe.CodNivelContratacion,4,3,VDe.CodNivelContratacion) as codnivelcontratacion, decode(VDe.CodNivelContratacion,1,1,2) as carreraadmin, decode(VDe.CodTurno,3,2,4,3,VDe.CodTurno) as codturno, Ubicacion_FRPP(VDe.CodSituacionLaboral,CCo.CodCentroCosto,CCo.CodPadre,2) as ubicacion, CCo.CodAlterno as coddane, AliasNumero_FRTH('R16606NIVELCARGO',Car.CodCargoNivel) as codcargonivel, VDe.CodCargoEmpresa as coddenominacion, VDe.Grado as grado, VDe.Basico as basico FROM  Ciudad_TH Ciu, Empresa_TPP e, Empleado_TPP Emp, Vinculacion_TPP Vin, VinculacionDet_TPP VDe, CargoEmpresa_TPP CEm, Cargo_TPP Car, CentroCosto_TPP CCo Where   Emp.CodEmpleado = VDe.CodEmpleado And Vin.NumVinculacion = VDe.NumVinculacion And CEm.CodCargoEmpresa = VDe.CodCargoEmpresa And Car.CodCargo = CEm.CodCargo And CCo.CodCentroCosto = VDe.CodCentroCosto And Ciu.CodCiudad = e.CodCiudad And Exists(  Select * From EsquemaGrupoDet_TCL d  Where d.CodEsquema = VDe.CodEsquema  And d.CodEsquemaGrupo = " + Motor.CrearParam(command, "Esquemas") + ") And VDe.FechaIni = (  Select max(v2.FechaIni) From VinculacionDet_TPP v2  Where v2.NumVinculacion = VDe.NumVinculacion  And v2.FechaIni <= decode(" + Motor.CrearParam(command, "Semestre") + ",1,to_date('30/06/'||" + Motor.CrearParam(command, "Anio") + ",'dd/mm/yyyy'),to_date('31/12/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy'))  And (v2.FechaFin >= decode(" + Motor.NombreParam("Semestre") + ",1,to_date('01/01/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy'),to_date('01/07/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy')) Or v2.FechaFin is null)  And v2.FechaIni is not null)";

                        // Anio and Semestre are each created once with CrearParam and reused by
                        // name through NombreParam, so only three values are bound; XML indexes 0,
                        // 1 and 2 are year, semester and schema group.
                        Motor.ValorParam(command, "Anio", this.ResultadoParametro(0));
                        Motor.ValorParam(command, "Semestre", this.ResultadoParametro(1));
                        Motor.ValorParam(command, "Esquemas", this.ResultadoParametro(2));


                        command.Connection = cnBD;
                        using (var reader = command.ExecuteReader())
                        {
                       
                            // Se obtiene la información
                            while (reader.Read())
                            {
                                // Progress is reported on the first row and then on rows 500,
                                // 1000, 1500 and so on, which keeps state writes rare on large
                                // results.
                                numCounter += 1;
                                if (numCounter == 1 || (numCounter % 500 == 0))
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + numCounter.ToString());
                          
                                //Arma la linea a escribir segun el formato
                                linea.Clear();
                                // Line layout: year, semester, then the 21 query columns in select
                                // order, each followed by ';' except the last, giving 23 fields.
                                linea.Append(numAnio + separador);
                                linea.Append(numSemestre + separador); 
                                linea.Append(reader.GetValue(0)?.ToString() + separador);
                                linea.Append(reader.GetValue(1)?.ToString() + separador);                          
                                linea.Append(reader.GetValue(2)?.ToString() + separador);
                                // The document number goes through VerificarLength with a limit of
                                // 12 and an error text carrying the value; coddane uses the same
                                // limit and basico a limit of 7.
                                linea.Append(funcion.VerificarLength(reader.GetValue(3).ToString(), 12, "ERROR en numdocumento:" + reader.GetValue(3)?.ToString()) + separador);                       
                                linea.Append(reader.GetValue(4)?.ToString() + separador);
                                linea.Append(reader.GetValue(5)?.ToString() + separador);
                                linea.Append(reader.GetValue(6)?.ToString() + separador);
                                linea.Append(reader.GetValue(7)?.ToString() + separador);
                                linea.Append(reader.GetValue(8)?.ToString() + separador);
                                linea.Append(reader.GetValue(9)?.ToString() + separador);
                                linea.Append(reader.GetValue(10)?.ToString() + separador);
                                linea.Append(reader.GetValue(11)?.ToString() + separador);
                                linea.Append(reader.GetValue(12)?.ToString() + separador);
                                linea.Append(reader.GetValue(13)?.ToString() + separador);
                                linea.Append(reader.GetValue(14)?.ToString() + separador);
                                linea.Append(reader.GetValue(15)?.ToString() + separador);
                                linea.Append(funcion.VerificarLength(reader.GetValue(16).ToString(), 12, "ERROR en coddane:" + reader.GetValue(16)?.ToString()) + separador);
                                linea.Append(reader.GetValue(17)?.ToString() + separador); // CODCARGONIVEL
                                linea.Append(reader.GetValue(18)?.ToString() + separador);     //CODDENOMINACION
                                linea.Append(reader.GetValue(19)?.ToString() + separador);

                                // Last field, written without a trailing separator.
                                linea.Append(funcion.VerificarLength(reader.GetValue(20).ToString(), 7, "ERROR en basico:" + reader.GetValue(20)?.ToString()));
                                                    
                                // The result of ReemplazarCaracteresEspeciales is assigned back to
                                // linea, so the written line is whatever that call returns.
                                if (bCterEspeciales)
                                    linea = prcHerramientas.ReemplazarCaracteresEspeciales(linea);
                                // GenerarNodoGuia receives the current row before its line is
                                // written.
                                prcHerramientas.GenerarNodoGuia(reader);
                                iCounter = prcHerramientas.EscribirLinea(linea, true, false, iCounter);
                            }
                        }
                    }
                    // TERMINA LA GENERACIÓN DEL ARCHIVO
                    prcHerramientas.TerminarGeneracionArchivo();
                    // The file is finished before it is stored as TXT, and only after that is the
                    // request set to Terminado.
                    prcHerramientas.InsertarArchivoPlano(this.bArchivoBase, this.CodPeticion, "TXT");
                    //Cambia el estado de la petición
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // The full exception text, stack trace included, becomes the request's state
                // message.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the connection if it is still open once the using block has been left.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }
        #endregion

        #region INICIALIZACION

        /// <summary>
        /// Must be called before Ejecutar: stores the values that Ejecutar and ResultadoParametro
        /// read, then records "Iniciando..." on the request.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            this.sParamXML = ParamXML;
            this.CodPeticion = pCodPeticion;
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;

            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        #endregion

        #region METODOS PRIVADOS
        /// <summary>
        /// Returns the value of the zero-based iIndex-th Param under Params of the first
        /// PeticionReporte element. TipoDato F is parsed as a yyyy/MM/dd date and returned as
        /// DateTime; every other type comes back as raw text for the caller to convert. A missing
        /// element or index, or a date in another format, throws, and Ejecutar records that as
        /// Error.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            #region comentarios
            //Tipos de dato (TipoDato):
            //     I: Integer
            //     D: Decimal
            //     S: String
            //     N: Entero long
            //     F: Fecha
            //     L: Fecha y hora
            #endregion
            decimal iCod;
            object vParam;
            string sTipo;

            var doc = new XmlDocument();
            doc.LoadXml(this.sParamXML);

            var xmlPeticionReporte = doc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xmlParamRpt = xmlPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            iCod = decimal.Parse(xmlParamRpt.SelectSingleNode("Cod").InnerText);
            sTipo = xmlParamRpt.SelectSingleNode("TipoDato").InnerText.ToString();
            if (sTipo == "F")
                vParam = DateTime.ParseExact(xmlParamRpt.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                vParam = xmlParamRpt.SelectSingleNode("Valor").InnerText.ToString();

            return vParam;
        }
        #endregion

    }
}
