/*
 * Produces the same kind of semicolon-separated report as MENAnexo3Archivo2, under the same report
 * code, but selects assignment detail rows active on one cut-off day and does the field shaping in
 * C# with alias tables instead of in SQL. Inicializar must run first to store the parameter XML,
 * the request code and the flags. Ejecutar derives the cut-off from the year and semester
 * parameters, reads each row, turns its columns into a 23-field line, and hands it to
 * HerramientasReportes. The request state records each row, the finishing steps and Terminado, or
 * Error when anything throws.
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
    /// One instance serves one request; the values given to Inicializar are kept in fields for
    /// Ejecutar.
    /// </summary>
    public class MENAnexo3Archivo2V2 : BaseBD, IArchivosPLanos
    {
        #region VARIABLES LOCALES 

        private HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        /// <summary>
        /// Supplies the LPad, Substr, VerificarLength and Nvl helpers used while shaping each row.
        /// </summary>
        private UtilHG Funcion;
        /// <summary>
        /// Resolves raw codes through named alias tables with AliasNumero.
        /// </summary>
        private UtilRptBD Util;
        private long CodPeticion;
        private string sParamXML = "";
        private bool bCterEspeciales;
        private bool bArchivoBase;
        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// Inicializar replaces bdPeticion with a new instance before the first state change.
        /// </summary>
        public MENAnexo3Archivo2V2(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }
        #endregion


        #region EJECUTAR

        /// <summary>
        /// Discards the argument and runs the parameterless overload.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        /// <summary>
        /// Runs the whole generation on one connection; exceptions raised inside the try are caught
        /// and stored on the request rather than rethrown.
        /// </summary>
        public void Ejecutar()
        {
            // Same report code and description as MENAnexo3Archivo2.
            String reportCode = "MENAnexo3Archivo2";
            String description = "MENAnexo3Archivo2";
            string separador = ";";
            DateTime vTmpFechaCorte;
            // Output format for every date field in the line.
            string FechaCorteDMY = "dd/MM/yyyy";


            decimal numCounter = 0;

            try
            {

                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    prcHerramientas.inicializarGeneracionArchivo(reportCode, description, bArchivoBase);

                    // Both are parsed as integers, so a non-numeric value throws and ends in the
                    // Error state.
                    int numAnio = int.Parse(this.ResultadoParametro(0).ToString());
                    int numSemestre = int.Parse(this.ResultadoParametro(1).ToString());


                    // The semester value is used as a month number: the cut-off is the last day of
                    // that month in the given year, e.g. 6 gives day 30 of month 6 and 2 gives day
                    // 28 or 29. Values outside 1 to 12 make the DateTime constructor throw.
                    vTmpFechaCorte = new DateTime(numAnio, numSemestre, DateTime.DaysInMonth(numAnio, numSemestre));


                    //recorre registros informacion de el anexo
                    using (IDbCommand command = Motor.CrearCommand(cnBD))
                    {
                        // Keeps detail rows of company 1 whose schema is in the requested group,
                        // whose TipoReg is 1 or 2, and that are active on the cut-off: started on
                        // or before it and either ending on or after it, or open-ended with
                        // CodVinculacionEstado 1. A non-null CodEncargo or GradoEncargo replaces
                        // CodCargoEmpresa or Grado, both in the output and in the cargo join. The
                        // left join allows d2.CodAlterno to be null.
                        command.CommandText = "SELECT ci.CodCiudad, ci.CodDepartamento, ep.OrdenTerritorial, e.CodTipoDocumento, e.NumDocumento, e.FechaNacimiento, e.Apellido1, e.Apellido2, e.Nombre1, e.Nombre2, e.Sexo, v.FechaIngresoEmpresa, vd.CodArea, vd.CodNivelContratacion, vd.CodTurno, vd.CodSituacionLaboral, d2.CodAlterno, c.CodCargoNivel, CASE WHEN vd.CodEncargo IS NULL THEN vd.CodCargoEmpresa ELSE vd.CodEncargo END CodCargoEmpresa, CASE WHEN vd.GradoEncargo IS NULL THEN vd.Grado ELSE vd.GradoEncargo END Grado, vd.Basico, dt.Opciones, v.ContinuidadFecha FROM  Ciudad_TH ci, Empresa_TPP ep, Empleado_TPP e, Vinculacion_TPP v, VinculacionDet_TPP vd, CargoEmpresa_TPP ce, Cargo_TPP c, Dependencia_TEO d, DependenciaTipo_TEO dt, DependenciaGobiernaXTipo_VREO dg  LEFT JOIN Dependencia_TEO d2  ON d2.CodDependencia = dg.CodDependenciaGobierna WHERE v.NumVinculacion = vd.NumVinculacion AND e.CodEmpleado = v.CodEmpleado AND ce.CodCargoEmpresa = CASE WHEN vd.CodEncargo IS NULL THEN vd.CodCargoEmpresa ELSE vd.CodEncargo END AND c.CodCargo = ce.CodCargo AND d.CodDependencia = vd.CodDependencia AND ci.CodCiudad = ep.CodCiudad AND dg.CodDependencia = d.CodDependencia AND dt.CodDependenciaTipo = d.CodDependenciaTipo AND ep.CodEmpresa = 1 AND EXISTS (  SELECT 'X' FROM EsquemaGrupoDet_TCL eg  WHERE  eg.CodEsquema = vd.CodEsquema  AND eg.CodEsquemaGrupo = " + Motor.CrearParam(command, "Esquemas") + " ) AND vd.FechaIni <= " + Motor.CrearParam(command,"FechaCorte", DbType.Date, 0) + " AND (vd.FechaFin >= " + Motor.NombreParam("FechaCorte") + " or (VD.FECHAFIN IS NULL AND V.CODVINCULACIONESTADO = 1)) and VD.TIPOREG in (1,2)";

                        // Only two values are bound because FechaCorte is created once as a date
                        // parameter and referenced twice by name.
                        Motor.ValorParam(command, "FechaCorte", vTmpFechaCorte);
                        Motor.ValorParam(command, "Esquemas", this.ResultadoParametro(2));
                        
                        using (var reader = command.ExecuteReader())
                        {

                            
                            // Se obtiene la información
                            while (reader.Read())
                            {
                                numCounter += 1;
                                // State is updated on every row, unlike the
                                // first-row-and-every-500 rule in MENAnexo3Archivo2.
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + numCounter.ToString());
                     
                                // Column indexes follow the SELECT list: 0 CodCiudad, 1
                                // CodDepartamento, 2 OrdenTerritorial and so on, up to 21 Opciones
                                // and 22 ContinuidadFecha.
                                string CodDepartamento = Funcion.LPad(reader.GetValue(1).ToString(),2,'0');
                                // Gives "000" when OrdenTerritorial is D, otherwise passes -3 to
                                // Substr on the city code, the counterpart of substr(...,-3) in
                                // the other file's query.
                                string CodCiudad = reader.GetValue(2).ToString().Equals("D")? "000" : Funcion.Substr(reader.GetValue(0).ToString(),-3);
                                // Codes are mapped with Util.AliasNumero through named tables
                                // instead of the SQL decode used by MENAnexo3Archivo2.
                                string CodTipoDocumento = Util.AliasNumero("R16606TIPODOC", reader.GetValue(3).ToString(), "");
                                // NumDocumento is checked with a limit of 12 and an error text
                                // carrying the value.
                                string NumDocumento = Funcion.VerificarLength(reader.GetValue(4).ToString(), 12, "ERROR NumDocumento: "+ reader.GetValue(4).ToString());
                                // Dates are read as text, parsed back into DateTime and
                                // reformatted to dd/MM/yyyy.
                                string FechaNacimiento = DateTime.Parse(reader.GetValue(5).ToString()).ToString(FechaCorteDMY);
                                string Apellido1 = Funcion.Substr(reader.GetValue(6).ToString(), 50);
                                // The second surname and second name may be null and then become
                                // empty; all four name parts are cut with Substr at 50.
                                string Apellido2 = reader.IsDBNull(7)? "" : Funcion.Substr(reader.GetValue(7).ToString(), 50);
                                string Nombre1 = Funcion.Substr(reader.GetValue(8).ToString(), 50);
                                string Nombre2 = reader.IsDBNull(9) ? "" : Funcion.Substr(reader.GetValue(9).ToString(), 50);
                                string Area = Util.AliasNumero("R166AREA", reader.GetValue(12).ToString(), "");
                                // Column 13 feeds two output fields through two different alias
                                // tables.
                                string CodNivelContratacion = Util.AliasNumero("R166NIVELCONTRA2", reader.GetValue(13).ToString(), "");
                                string carreraAdministrativa = Util.AliasNumero("R166NIVELCONTRA3", reader.GetValue(13).ToString(), ""); //este campo es redundante
                                string codTurno = Util.AliasNumero("R166TURNO", reader.GetValue(14).ToString(), "");
                                string fechaIngreso;
                                string situacionLaboral;
                                string ubicacion; 


                                // ContinuidadFecha, when present, overrides FechaIngresoEmpresa as
                                // the entry date.
                                if (reader.IsDBNull(22))
                                    fechaIngreso = DateTime.Parse(reader.GetValue(11).ToString()).ToString(FechaCorteDMY);
                                else
                                    fechaIngreso = DateTime.Parse(reader.GetValue(22).ToString()).ToString(FechaCorteDMY);


                                // Situation is decided in priority order: 3 when the alias of
                                // CodSituacionLaboral, with "0" as the third argument, equals "1";
                                // otherwise 2 when bit 2 of Opciones is set, e.g. 6 (binary 110)
                                // qualifies and 5 (binary 101) does not; otherwise 1 when
                                // CodAlterno, read through Nvl with "0", is not "0"; otherwise 4.
                                if (Util.AliasNumero("R166ENCOMISION", reader.GetDecimal(15).ToString(), "0").Equals("1"))
                                    situacionLaboral = "3";
                                else if ((int.Parse(reader.GetDecimal(21).ToString()) & 2) == 2)
                                    situacionLaboral = "2";
                                else if (!Funcion.Nvl(reader, 16, "0").ToString().Equals("0"))
                                    situacionLaboral = "1";
                                else
                                    situacionLaboral = "4";

                                // Only situation 1 reports CodAlterno, checked with a limit of 12;
                                // every other situation reports "0".
                                if (situacionLaboral == "1")
                                    ubicacion = Funcion.VerificarLength(Funcion.Nvl(reader, 16, "0").ToString(), 12, "ERROR CodDANE: "+ reader.GetValue(16)?.ToString());
                                else
                                    ubicacion = "0";

                                // Looked up from CodCargoNivel of the cargo matched in the query,
                                // so an encargo changes this value as well.
                                string codCargoNivel = Util.AliasNumero("R16606NIVELCARGO", reader.GetValue(17).ToString(), "");
                                // basico is checked with a limit of 7.
                                string basico = Funcion.VerificarLength(reader.GetValue(20).ToString(), 7, "ERROR Basico: "+ reader.GetValue(20).ToString());


                                // 1.1.2021 agrege, si se encargo calcular de VD Encargo la Denominacion empleo y grado
                                string Pdenom = Util.AliasNumero("ANEX3A2_HDENOMI", reader.GetString(18).ToString(), "");
                                // The grade column, already replaced by GradoEncargo when present,
                                // passes through its own alias table.
                                string Pgrado = Util.AliasNumero("ANEX3A2_HGRADOA", reader.GetString(19).ToString(), "");


                                //Arma la linea a escribir segun el formato
                                StringBuilder linea = new StringBuilder();
                                // A fresh builder per row; 23 fields, each followed by ';' except
                                // the last.
                                linea.Append(numAnio.ToString() + separador);

                                // Semester is zero-padded to two digits: 6 becomes "06", 12 stays
                                // "12".
                                if (numSemestre > 9)
                                    linea.Append(numSemestre.ToString() + separador);
                                else
                                    linea.Append("0"+ numSemestre.ToString() + separador);

                                linea.Append(CodDepartamento + separador);
                                linea.Append(CodCiudad + separador);
                                linea.Append(CodTipoDocumento + separador);
                                linea.Append(NumDocumento + separador);            
                                linea.Append(FechaNacimiento + separador);
                                linea.Append(Apellido1 + separador);
                                linea.Append(Apellido2 + separador);
                                linea.Append(Nombre1 + separador);
                                linea.Append(Nombre2 + separador);
                                linea.Append(reader.GetValue(10)?.ToString() + separador);  //sexo
                                linea.Append(fechaIngreso + separador);
                                linea.Append(Area + separador);
                                linea.Append(CodNivelContratacion + separador);
                                linea.Append(carreraAdministrativa + separador);
                                linea.Append(codTurno + separador);
                                linea.Append(situacionLaboral + separador);
                                linea.Append(ubicacion + separador);
                                linea.Append(codCargoNivel + separador); // CODCARGONIVEL
                                linea.Append(Pdenom + separador);
                                linea.Append( Pgrado + separador);
                                linea.Append(basico);
                    

                                // The result of ReemplazarCaracteresEspeciales is assigned back to
                                // linea before it is written.
                                if (bCterEspeciales)
                                    linea = prcHerramientas.ReemplazarCaracteresEspeciales(linea);
                                prcHerramientas.GenerarNodoGuia(reader);
                                // Here the counter argument is always 0 and the returned value is
                                // not kept.
                                prcHerramientas.EscribirLinea(linea, true, false, 0);
                            }
                        }
                    }
                    // TERMINA LA GENERACIÓN DEL ARCHIVO

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");

                    // The file is finished before InsertarArchivoPlano stores it as TXT; the state
                    // messages around these two calls show which step a failure reached.
                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");

                    prcHerramientas.InsertarArchivoPlano(this.bArchivoBase, this.CodPeticion, "TXT");
                    //Cambia el estado de la petición
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }

            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                // The full exception text, stack trace included, becomes the request's state
                // message.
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

        /// <summary>
        /// Writes the given message as a single line through the same writer, with no separators
        /// added and no character replacement.
        /// </summary>
        public void ErrorControlado(string Mensaje)
        {
            StringBuilder linea = new StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(linea, true, false, 0);
        }


        #region INICIALIZACION

        /// <summary>
        /// Must run before Ejecutar: stores the values that Ejecutar and ResultadoParametro read
        /// and records "Iniciando..." on the request.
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
        /// Same lookup as in MENAnexo3Archivo2: the zero-based Param under the first
        /// PeticionReporte, with the XML loaded again on each call.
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
            // Only type F is converted; any other type is returned as text, which is why Ejecutar
            // parses year and semester with int.Parse.
            if (sTipo == "F")
                vParam = DateTime.ParseExact(xmlParamRpt.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                vParam = xmlParamRpt.SelectSingleNode("Valor").InnerText.ToString();

            return vParam;
        }
        #endregion




    }
}
