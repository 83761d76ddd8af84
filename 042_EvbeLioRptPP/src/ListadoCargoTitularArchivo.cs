/*
 * Builds a semicolon-separated text report of employees whose employment detail is in force on a
 * cut-off date, adding up to four academic records per person, and reports progress on a request
 * record. Inicializar stores the parameters XML, the request code and the flags, and must run
 * before Ejecutar, because Ejecutar reads its query parameters from that XML through
 * ResultadoParametro. Ejecutar first loads the academic records into an in-memory table. It then
 * streams the employee query and writes a header line plus one line per employee through
 * HerramientasReportes. The request status moves to Proceso, then to Terminado on success or to
 * Error with the exception text.
 */
using System;
using System.Text;
using System.Data;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.PP
{
    public class ListadoCargoTitularArchivo : BaseBD, IArchivosPLanos
    {
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Ejecutar overwrites this with the connection it opens, so the finally block there checks
        /// and closes that same object.
        /// </summary>
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;
        private long CodPeticion;
        /// <summary>
        /// bCterEspeciales decides whether each data line goes through
        /// ReemplazarCaracteresEspeciales; bArchivoBase is passed to the calls that start and store
        /// the file.
        /// </summary>
        private bool bCterEspeciales, bArchivoBase;
        /// <summary>
        /// Set by Inicializar. ResultadoParametro parses it again on every call.
        /// </summary>
        private string sParamXML = "";
        private bool bCambioRegistro = false;

        public ListadoCargoTitularArchivo(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
            cnBD = Motor.CrearConnection();
        }

        /// <summary>
        /// Entry point whose argument is ignored; it delegates to the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            string NomArchivo = "ListadoCargoTitularArchivo";
            string Titulo = "ListadoCargoTitularArchivo";
            string sep = ";";
            long FilaActualGuia = 0;
            decimal FilaActual = 0;
            int index = 0;
            // Configuration entry 1230, read with an empty default, is bound below as the
            // TipoEstudio filter of the academic query.
            string TipoEstudioPara = Motor.LeerConfiguracion(1230, "");
            try
            {
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
                // cn and cnBD refer to the same new connection, so the using block disposes it
                // while the finally block can still close it if an exception leaves it open.
                using (IDbConnection cn = cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    prcHerramientas.inicializarGeneracionArchivo(NomArchivo, Titulo, bArchivoBase);
                    StringBuilder QRYS = new StringBuilder();
                    DataSet dsSeteos = new DataSet();
                    IDbCommand cmCampos = Motor.CrearCommand(cnBD);
                    // Academic records of the configured study type, ordered by
                    // CodModalidadAcademica descending; that order decides which four records per
                    // employee reach the file. Later code reads them by index: 0 employee, 1 area,
                    // 2 level, 3 program, 4 institution.
                    cmCampos.CommandText =
                     " SELECT  A.CodEmpleado,  Ac.AreaConocimiento, " + Motor.Sql.Owner() + " AliasNumero_FRTH('NVLEDU',A.CodNivelEducacion) AS CodNivelEducacion,  A.programa,  A.institucion " +
                     " FROM  Academica_TPP A " +
                     " Inner Join AreaConocimiento_TPP Ac On Ac.CodAreaConocimiento = A.CodAreaConocimiento " +
                     " WHERE A.CodTipoEstudio = " + Motor.CrearParam(cmCampos, "TipoEstudio") + " " +
                     " ORDER BY A.CodModalidadAcademica Desc"
                     ;
                    Motor.ValorParam(cmCampos, "TipoEstudio", TipoEstudioPara);
                    dsSeteos.Tables.Add("CamposConsulta");
                    // The table is fully loaded before the employee reader opens, so the per-row
                    // lookup below works in memory and does not use the connection.
                    Motor.CargarDatos(dsSeteos.Tables["CamposConsulta"], cmCampos, false);
                    using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                    {
                        // For each employee and vinculación, keeps the detail row with the latest
                        // FechaIni that starts on or before FechaCorte and ends on or after it, or
                        // has no end. The dependency must fall in the inclusive
                        // DependenciaIni..DependenciaFin range, and the scheme must belong to the
                        // Esquemas group. The sede comes from a left join and may be null, in
                        // which case DEPEN falls back to the area name.
                        cmd.CommandText =
                            " SELECT " +
                            " Em.CodEmpleado,  Em.NumDocumento,  Em.Nombre1,  Em.Nombre2,  Em.Apellido1,  Em.Apellido2,  Ca.CargoEmpresa " +
                            ",  Vd.CodCargoEmpresa,  Vd.Grado, " + Motor.Sql.Owner() + " ALIASNUMERO_FRTH('VINCLASEDEPEN',Nv.vinculacionclase) as VinculacionClase " +
                            ",  Em.Sexo,  Vd.CodVinculacionTipo,  Em.FechaNacimiento,  V.FechaIngresoEmpresa,  Vd.FechaIni " +
                            ",  Vd.FechaFin,  Dp.Dependencia AS Sede,  Dg.CodDependenciaGobierna AS CodSede,  D.Dependencia AS Area,  Vd.CodDependencia AS CodArea " +
                            ",  CASE WHEN Dp.Dependencia IS NULL THEN D.Dependencia ELSE Dp.Dependencia END AS DEPEN,  Cn.CodCargoNivel,  V.ContinuidadFecha " +
                            " FROM VinculacionDet_tpp Vd " +
                            " Inner Join Dependencia_TEO D On Vd.CodDependencia = D.CodDependencia " +
                            " Inner Join Empleado_TPP Em On Vd.CodEmpleado = Em.CodEmpleado " +
                            " Inner Join NivelContratacion_TPP Nv On Vd.CodNivelContratacion = Nv.CodNivelContratacion " +
                            " Inner Join Vinculacion_TPP V on Vd.NumVinculacion = V.NumVinculacion " +
                            " Inner Join DependenciaGobiernaXTipo2_VREO Dg On Dg.CodDependencia = Vd.CodDependencia " +
                            " Inner join CargoEmpresa_TPP Ca On Vd.CodCargoEmpresa = Ca.CodCargoEmpresa " +
                            " Inner Join Cargo_TPP C On C.CodCargo = Ca.CodCargo " +
                            " Inner Join CargoNivel_TPP Cn On Cn.CodCargoNivel = C.CodCargoNivel " +
                            " Left join Dependencia_TEO Dp on Dg.CodDependenciaGobierna = Dp.CodDependencia " +
                            " WHERE Vd.FechaIni is not null " +
                            " And Vd.FechaIni = ( " +
                            " Select max(FechaIni) " +
                            " From VinculacionDet_TPP Vdd " +
                            " Where Vdd.CodEmpleado = Vd.CodEmpleado " +
                            " And Vdd.NumVinculacion = Vd.NumVinculacion " +
                            " And Vdd.FechaIni is not null " +
                            " And Vdd.FechaIni " +
                            " <= " + Motor.CrearParam(cmd, "FechaCorte", DbType.Date, 0) + "" +
                            " And (Vdd.FechaFin " +
                            " >= " + Motor.NombreParam("FechaCorte") + " or Vdd.FechaFin is null) " +
                            " ) " +
                            " And Vd.CodDependencia Between " + Motor.CrearParam(cmd, "DependenciaIni") + "" +
                            " And " + Motor.CrearParam(cmd, "DependenciaFin") + " And Exists ( " +
                            " Select * From EsquemaGrupoDet_TCL EGd " +
                            " Where EgD.CodEsquema=Vd.CodEsquema " +
                            " And EgD.CodEsquemaGrupo= " + Motor.CrearParam(cmd, "Esquemas") + " " +
                            " ) " +
                        " ORDER BY Em.Apellido1 "
                        ;
                        // The XML parameters are positional: 0 is the scheme group, 1 and 2 the
                        // dependency range, 3 the cut-off date, which arrives as a DateTime when
                        // its TipoDato is F.
                        Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(0));
                        Motor.ValorParam(cmd, "DependenciaIni", ResultadoParametro(1));
                        Motor.ValorParam(cmd, "DependenciaFin", ResultadoParametro(2));
                        Motor.ValorParam(cmd, "FechaCorte", ResultadoParametro(3));
                        using (IDataReader dr = cmd.ExecuteReader())
                        {
                            // The header has 31 columns: 15 fixed fields, then four repeated
                            // groups of area, level, program and institution. Every field,
                            // including the last, is followed by the separator.
                            QRYS = new StringBuilder();
                            QRYS.Append("Consecutivo" + sep);
                            QRYS.Append("Cedula" + sep);
                            QRYS.Append("Apellidos" + sep);
                            QRYS.Append("Nombres" + sep);
                            QRYS.Append("Titular del Cargo" + sep);
                            QRYS.Append("Cd" + sep);
                            QRYS.Append("Gr" + sep);
                            QRYS.Append("N" + sep);
                            QRYS.Append("S" + sep);
                            QRYS.Append("Niv" + sep);
                            QRYS.Append("FechaNac" + sep);
                            QRYS.Append("Mes" + sep);
                            QRYS.Append("FechaIng" + sep);
                            QRYS.Append("Edad" + sep);
                            QRYS.Append("Dependencia" + sep);
                            QRYS.Append("Nucleo Basico 1" + sep);
                            QRYS.Append("Nivel" + sep);
                            QRYS.Append("Formacion" + sep);
                            QRYS.Append("Establecimiento" + sep);
                            QRYS.Append("Nucleo Basico 2" + sep);
                            QRYS.Append("Nivel" + sep);
                            QRYS.Append("Formacion" + sep);
                            QRYS.Append("Establecimiento" + sep);
                            QRYS.Append("Nucleo Basico 3" + sep);
                            QRYS.Append("Nivel" + sep);
                            QRYS.Append("Formacion" + sep);
                            QRYS.Append("Establecimiento" + sep);
                            QRYS.Append("Nucleo Basico 4" + sep);
                            QRYS.Append("Nivel" + sep);
                            QRYS.Append("Formacion" + sep);
                            QRYS.Append("Establecimiento" + sep);
                            // The header is written with guide row 0 and the return value is
                            // discarded, so the first data line also starts from 0.
                            prcHerramientas.EscribirLinea(QRYS, true, false, FilaActualGuia);

                            while (dr.Read())
                            {
                                FilaActual += 1;
                                // Status is updated on the first row and on every 500th row (1,
                                // 500, 1000 and so on), which keeps status writes few on large
                                // results.
                                if (FilaActual == 1 || (FilaActual % 500) == 0) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + FilaActual);
                                // A null birth date or entry date leaves its fields empty in the
                                // row. Parsing uses the current culture.
                                DateTime? FechaNac = dr.IsDBNull(12) ? (DateTime?)null : DateTime.Parse(dr.GetValue(12).ToString());
                                // The entry date prefers ContinuidadFecha and falls back to
                                // FechaIngresoEmpresa (column 13) only when ContinuidadFecha is
                                // null; the result is null only when both are null.
                                DateTime? FechaVin = (dr["ContinuidadFecha"]) == DBNull.Value && dr.IsDBNull(13) ? (DateTime?)null : ((dr["ContinuidadFecha"]) == DBNull.Value ? DateTime.Parse(dr.GetValue(13).ToString()) : DateTime.Parse(dr["ContinuidadFecha"].ToString()));
                                QRYS = new StringBuilder();
                                index = index + 1;
                                QRYS.Append(index.ToString() + sep);
                                // Positions follow the SELECT list: 1 document number, 4 and 5
                                // surnames, 2 and 3 given names, 6 position name.
                                QRYS.Append(dr.GetValue(1).ToString() + sep);
                                QRYS.Append(dr.GetValue(4).ToString() + " " + dr.GetValue(5).ToString() + sep);
                                QRYS.Append(dr.GetValue(2).ToString() + " " + dr.GetValue(3).ToString() + sep);
                                QRYS.Append(dr.GetValue(6).ToString() + sep);
                                QRYS.Append(Funcion.Substr(dr.GetValue(7).ToString(), 0, 4) + sep);
                                QRYS.Append(dr.GetValue(8).ToString() + sep);
                                QRYS.Append(dr["CodCargoNivel"].ToString() + sep);
                                QRYS.Append(dr.GetValue(10).ToString() + sep);
                                QRYS.Append(dr.GetValue(11).ToString() + sep);
                                // Birth date is written as day, abbreviated month name and year,
                                // e.g. 15-Mar-1990 under an English culture; the next field holds
                                // only the two-digit month, here 03.
                                QRYS.Append((FechaNac.HasValue ? FechaNac.Value.ToString("dd-MMM-yyyy") : "") + sep);
                                QRYS.Append((FechaNac.HasValue ? FechaNac.Value.ToString("MM") : "") + sep);
                                QRYS.Append((FechaVin.HasValue ? FechaVin.Value.ToString("dd-MMM-yyyy") : "") + sep);
                                // Age is measured against today's date, not against the cut-off
                                // date parameter.
                                QRYS.Append((FechaNac.HasValue ? CalcularEdad(FechaNac.Value).ToString() : "") + sep);
                                QRYS.Append(dr.GetValue(20).ToString() + sep);
                                int indeAca = 0;
                                // Every academic row is scanned for each employee, comparing
                                // column 0 as text with CodEmpleado. Only the first four matches
                                // in the preloaded order are written; further matches are counted
                                // and skipped. An employee with fewer matches gets a line shorter
                                // than the header.
                                foreach (DataRow row in dsSeteos.Tables["CamposConsulta"].Rows)
                                {
                                    if (dr.GetValue(0).ToString() == row.ItemArray.GetValue(0).ToString())
                                    {
                                        indeAca = indeAca + 1;
                                        if (indeAca <= 4)
                                        {
                                            QRYS.Append(row.ItemArray.GetValue(1).ToString() + sep);
                                            QRYS.Append(row.ItemArray.GetValue(2).ToString() + sep);
                                            QRYS.Append(row.ItemArray.GetValue(3).ToString() + sep);
                                            QRYS.Append(row.ItemArray.GetValue(4).ToString() + sep);
                                        }
                                    }
                                }
                                // Replacement runs only after the whole line is built, so it
                                // covers every field.
                                if (bCterEspeciales) QRYS = prcHerramientas.ReemplazarCaracteresEspeciales(QRYS);
                                // GenerarNodoGuia receives the reader positioned on the current
                                // row. EscribirLinea returns the guide row number, which is passed
                                // back on the next call.
                                prcHerramientas.GenerarNodoGuia(dr);
                                FilaActualGuia = prcHerramientas.EscribirLinea(QRYS, true, false, FilaActualGuia);
                            }
                        }
                    }
                    // Reached only when the reader finishes without an exception; the file is then
                    // closed, stored for the request as TXT, and the request marked finished.
                    prcHerramientas.TerminarGeneracionArchivo();
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception e)
            {
                // Failures in the XML parameters, the SQL or file writing all land here: the
                // exception is logged and its full text saved as the request's error status.
                // InsertarArchivoPlano is skipped when the failure comes before it.
                UtilHG.EventoCatch(e);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        // inicializa el objeto con parametros del reporte
        public void Inicializar(String ParamXML, Int64 pCodPeticion, Boolean CterEspeciales, Boolean ArchivoBase)
        {
            // Stores the values Ejecutar reads, recreates bdPeticion and marks the request in
            // process at once; Ejecutar marks it in process again when it starts.
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        // solicita el valor del parametro segun el indice ingresado
        private Object ResultadoParametro(Int32 iIndex)
        {
            // The XML is parsed again on every call. It takes the first PeticionReporte element,
            // then the Param at position iIndex under its Params child; a missing element or an
            // index past the end makes a later access throw. Cod must parse as a decimal or the
            // call throws, although its value is not used afterwards.
            decimal CodParametro;
            object Resultado;
            string Tipo;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(sParamXML);
            System.Xml.XmlNode NodoRaiz = doc.GetElementsByTagName("PeticionReporte")[0];
            System.Xml.XmlNode params_Renamed = NodoRaiz.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            System.Xml.XmlNode Param = params_Renamed;
            CodParametro = decimal.Parse(Param.SelectSingleNode("Cod").InnerText);
            Tipo = Param.SelectSingleNode("TipoDato").InnerText.ToString();
            // TipoDato F means a date in exact yyyy/MM/dd form, where '/' matches the current
            // culture's date separator. Any other type returns the raw text.
            if (Tipo == "F")
                Resultado = DateTime.ParseExact(Param.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                Resultado = Param.SelectSingleNode("Valor").InnerText.ToString();
            return Resultado;
        }
        /// <summary>
        /// Subtracts the years, then takes one off if this year's birthday is still ahead. Example:
        /// born 15 March, today 10 March of the year 34 years later: edad is 34, the birth date
        /// plus 34 years falls after today, so the result is 33. AddYears maps a 29 February birth
        /// date to 28 February in non-leap years.
        /// </summary>
        public int CalcularEdad(DateTime fechaNacimiento)
        {
            DateTime hoy = DateTime.Today;
            int edad = hoy.Year - fechaNacimiento.Year;
            if (hoy < fechaNacimiento.AddYears(edad))
            {
                edad--;
            }
            return edad;
        }
    }
}
