/*
 * Writes one semester's deduction and contribution totals as a semicolon-separated text file tied
 * to a report request. Inicializar stores the request code, the parameter XML and the two flags,
 * and moves the request to in process. Ejecutar must come after it. Ejecutar reads five positional
 * parameters through ResultadoParametro and runs one grouped query. It turns each row into a line
 * for HerramientasReportes, then stores the file and marks the request finished. Any failure
 * instead puts the exception text into the request's error state.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Data;
using System.Data.Sql;
using System.Data.OleDb;
using System.Xml.Serialization;
using System.Xml.Schema;

using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    public class MENAnexo4Archivo2 : BaseBD, IArchivosPLanos
    {
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// A field rather than a local so the finally block can check and close the connection.
        /// </summary>
        IDbConnection cnBD;
        ReporteBD bdReporte;
        PeticionBD bdPeticion;
        UtilHG funcion;

        /// <summary>
        /// Used by every CambiarEstado call and by InsertarArchivoPlano; only Inicializar assigns
        /// it.
        /// </summary>
        Int64 CodPeticion;
        /// <summary>
        /// Left as the empty string until Inicializar runs; LoadXml then throws, and Ejecutar ends
        /// in its error branch.
        /// </summary>
        string sParamXML = "";
        bool bCterEspeciales;
        /// <summary>
        /// Passed unchanged to both inicializarGeneracionArchivo and InsertarArchivoPlano.
        /// </summary>
        bool bArchivoBase;

        public MENAnexo4Archivo2(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            funcion = new UtilHG();
        }

        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Catches every exception itself, so callers learn the outcome only through the request
        /// state.
        /// </summary>
        public void Ejecutar()
        {
            string sColeccion = "MENAnexo4Archivo2";
            string sSalida = "MENAnexo4Archivo2";
            string sSeparador = ";";

            Int64 iLinea = 0;
            StringBuilder sLinea = new StringBuilder();

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    prcHerramientas.inicializarGeneracionArchivo(sColeccion, sSalida, bArchivoBase);

                    using (IDbCommand prmConsulta= Motor.CrearCommand())
                    {
                        // Groups P and D liquidations by department, last three characters of the
                        // work-location city, area, cargo type and collection alias; there is no
                        // grade column here. Only rows whose ClaseConcepto is 'VN' add their
                        // value; the decode turns every other row into 0. A group can therefore
                        // appear with valor 0. Collections must match the shown prefix and not be
                        // groups, and the employee's scheme must belong to the Esquemas group.
                        prmConsulta.CommandText =
                            " Select " + Motor.CrearParam(prmConsulta, "Anio") + " as anio, "
                            + " Ciu.CodDepartamento as coddepartamento, "
                            + " substr(Ciu.CodCiudad,-3) as codciudad, "
                            + Motor.CrearParam(prmConsulta, "Semestre") + " as semestre, "
                            + " VDe.CodArea as codarea, "
                            + " Car.CodCargoTipo as codcargotipo, "
                            + " Cl.ColeccionAlias as codigodevengo, "
                            + " sum(decode(Liq.ClaseConcepto,'VN',Liq.Valor,0)) as valor "
                            + " From Ciudad_TH Ciu, Empleado_TPP Emp, VinculacionDet_TPP VDe, "
                            + "   CargoEmpresa_TPP CEm, Cargo_TPP Car, "
                            + "   Liquidacion_TCL Liq, Coleccion_TH Cl, "
                            + "   ColeccionConcepto_TCL ClC "
                            + " Where  "
                            + "   Emp.CodEmpleado = VDe.CodEmpleado "
                            + "   And CEm.CodCargoEmpresa = VDe.CodCargoEmpresa "
                            + "   And Car.CodCargo = CEm.CodCargo "
                            + "   And Ciu.CodCiudad = VDe.CodCiudadUbicacionLaboral "
                            + "   And Ciu.CodCiudad between " + Motor.CrearParam(prmConsulta, "CiudadIni") + " And " + Motor.CrearParam(prmConsulta, "CiudadFin") + " "
                            + "   And Exists( "
                            + " Select * From EsquemaGrupoDet_TCL d "
                            + " Where d.CodEsquema = VDe.CodEsquema "
                            + " And d.CodEsquemaGrupo = " + Motor.CrearParam(prmConsulta, "Esquemas") + ") "
                            + "   And VDe.FechaIni = ( "
                            + " Select max(v2.FechaIni) From VinculacionDet_TPP v2 "
                            + " Where v2.NumVinculacion = VDe.NumVinculacion "
                            + " And v2.FechaIni <= decode(" + Motor.NombreParam("Semestre") + ",1,to_date('30/06/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy'),to_date('31/12/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy')) "
                            + " And (v2.FechaFin >= decode(" + Motor.NombreParam("Semestre") + ",1,to_date('01/01/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy'),to_date('01/07/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy')) Or v2.FechaFin is null) "
                            + " And v2.FechaIni is not null) "
                            + "   And Liq.NumVinculacion = VDe.NumVinculacion "
                            + "and Cl.CodColeccion = ClC.CodColeccion "
                            + "and ClC.CodConcepto = Liq.CodConcepto "
                            + "and Liq.TipoConcepto in ('P','D') "
                            + "and Cl.CodColeccion like 'MNED06AP%' "
                            + "and Cl.EsGrupo = 'N' "
                            + " and Liq.Fecha between decode(" + Motor.NombreParam("Semestre") + ",1,to_date('01/01/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy'),to_date('01/07/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy')) "
                            + " And decode(" + Motor.NombreParam("Semestre") + ",1,to_date('30/06/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy'),to_date('31/12/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy')) "
                            + " Group by Ciu.CodDepartamento,  Ciu.CodCiudad,  VDe.CodArea, "
                            + " Car.CodCargoTipo,  Cl.ColeccionAlias";

                        // Parameters are read by position: Anio, Semestre, CiudadIni, CiudadFin,
                        // Esquemas. With Semestre 1 the query covers January 1 to June 30 of Anio;
                        // with any other value, July 1 to December 31. The same window limits
                        // Liq.Fecha and picks each vinculation's latest detail row that started by
                        // the window's end and was open at its start.
                        Motor.ValorParam(prmConsulta, "Anio", ResultadoParametro(0));
                        Motor.ValorParam(prmConsulta, "Semestre", ResultadoParametro(1));
                        Motor.ValorParam(prmConsulta, "CiudadIni", ResultadoParametro(2));
                        Motor.ValorParam(prmConsulta, "CiudadFin", ResultadoParametro(3));
                        Motor.ValorParam(prmConsulta, "Esquemas", ResultadoParametro(4));

                        prmConsulta.Connection = cnBD;

                        // Zero rows still produce an empty file that is stored and marked
                        // finished.
                        using (IDataReader drdDatos = prmConsulta.ExecuteReader())
                        {
                            while (drdDatos.Read())
                            {
                                sLinea.Clear();
                                // SQL NULL comes back as DBNull, whose ToString is empty, so the
                                // field is blank but its separator remains.
                                sLinea.Append(drdDatos["anio"]?.ToString() + sSeparador);
                                sLinea.Append(drdDatos["coddepartamento"]?.ToString() + sSeparador);
                                sLinea.Append(drdDatos["codciudad"]?.ToString() + sSeparador);
                                sLinea.Append(drdDatos["semestre"]?.ToString() + sSeparador);
                                sLinea.Append(drdDatos["codarea"]?.ToString() + sSeparador);
                                sLinea.Append(drdDatos["codcargotipo"]?.ToString() + sSeparador);
                                // funcion.LPad gets width 2 and fill '0'.
                                sLinea.Append(funcion.LPad(drdDatos["codigodevengo"].ToString(), 2, '0') + sSeparador);
                                // No separator follows the value. Append uses ToString, so the
                                // sum's decimal mark depends on the current culture.
                                sLinea.Append(drdDatos["valor"]);

                                // The replacement returns a builder that becomes sLinea for the
                                // following rows.
                                if (bCterEspeciales)
                                    sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);

                                prcHerramientas.GenerarNodoGuia(drdDatos);
                                // EscribirLinea returns the running line count, which is passed
                                // back on the next row.
                                iLinea = prcHerramientas.EscribirLinea(sLinea, true, false, iLinea);
                            }
                        }
                    }

                    // Storing comes after finishing and before the state change. A failure here
                    // skips Terminado and lands in the catch.
                    prcHerramientas.TerminarGeneracionArchivo();
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally 
            {
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// Call before Ejecutar. The request code is needed to mark the request in process here and
        /// finished or failed later.
        /// </summary>
        public void Inicializar(string ParamXML, Int64 pCodPeticion, Boolean CterEspeciales, Boolean ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;

            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Loads the XML again on each call and picks Param number iIndex under
        /// PeticionReporte/Params. A bad Cod throws FormatException. An absent element or
        /// out-of-range index causes a NullReferenceException that Ejecutar catches.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object ValRetorno;
            string sTipo;

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(sParamXML);

            XmlNode nodPeticion = doc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode nodPar = nodPeticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            iCod = decimal.Parse(nodPar.SelectSingleNode("Cod").InnerText);
            sTipo = nodPar.SelectSingleNode("TipoDato").InnerText.ToString();

            // "F" values must match yyyy/MM/dd exactly and become DateTime. Any other TipoDato
            // returns the text as is.
            if (sTipo == "F")
                ValRetorno = DateTime.ParseExact(nodPar.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                ValRetorno = nodPar.SelectSingleNode("Valor").InnerText.ToString();

            return ValRetorno;
        }
    }
}
