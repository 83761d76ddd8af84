/*
 * Writes one semester's payroll liquidation totals as a semicolon-separated text file and records
 * it against a report request. Inicializar must run first: it stores the request code, the
 * parameter XML and two flags, and marks the request as in process. Ejecutar then runs one grouped
 * query whose bind values ResultadoParametro reads by position from that XML. Each result row
 * becomes a line handed to the HerramientasReportes helper. Finally the file is stored and the
 * request marked finished, or on any exception marked as failed with the exception text.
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

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    public class MENAnexo4Archivo1: BaseBD, IArchivosPLanos
    {
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept in a field so the finally block in Ejecutar can still reach the connection opened
        /// by the using statement.
        /// </summary>
        IDbConnection cnBD;
        ReporteBD bdReporte;
        PeticionBD bdPeticion;
        UtilHG funcion;

        /// <summary>
        /// Set only by Inicializar; every state change and the stored file use it, so it stays 0 if
        /// Ejecutar runs first.
        /// </summary>
        Int64 CodPeticion;
        string sParamXML = "";
        /// <summary>
        /// When true, each line passes through ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        bool bCterEspeciales;
        bool bArchivoBase;

        public MENAnexo4Archivo1(Motor MotorBD)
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

        public void Ejecutar()
        {
            string sColeccion = "MENAnexo4Archivo1";
            string sSalida = "MENAnexo4Archivo1";
            string sSeparador = ";";

            Int64 iLinea = 0;
            StringBuilder sLinea = new StringBuilder();

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // Started before the query runs, with the class name as both collection and
                    // output name.
                    prcHerramientas.inicializarGeneracionArchivo(sColeccion, sSalida, bArchivoBase);

                    using (IDbCommand prmConsulta = Motor.CrearCommand())
                    {
                        // Sums income liquidations per department, work-location city, area, cargo
                        // type, grade and collection alias. The city is cut to its last three
                        // characters, so "12345" gives "345". Only non-group collections with the
                        // shown code prefix count, and only employees whose scheme is in the
                        // Esquemas group. Each Liq.Valor is multiplied by what
                        // ValidaClaseConceptoRes166 returns for the concept class and alias.
                        prmConsulta.CommandText =
                            " Select " + Motor.CrearParam(prmConsulta, "Anio") + " as anio, "
                            + " Ciu.CodDepartamento as coddepartamento,  "
                            + " substr(Ciu.CodCiudad,-3) as codciudad, "
                            + Motor.CrearParam(prmConsulta, "Semestre") + " as semestre, "
                            + " VDe.CodArea as codarea, "
                            + " Car.CodCargoTipo as codcargotipo, "
                            + " VDe.Grado as grado, "
                            + " Cl.ColeccionAlias as codigodevengo, "
                            + " sum(ValidaClaseConceptoRes166(Liq.ClaseConcepto,Cl.ColeccionAlias)*Liq.Valor) as valor "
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
                            + "and Liq.TipoConcepto = 'I' "
                            + "and Cl.CodColeccion like 'MNED06IN%' "
                            + "and Cl.EsGrupo = 'N' "
                            + " and Liq.Fecha between decode(" + Motor.NombreParam("Semestre") + ",1,to_date('01/01/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy'),to_date('01/07/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy')) "
                            + " And decode(" + Motor.NombreParam("Semestre") + ",1,to_date('30/06/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy'),to_date('31/12/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy')) "
                            + " Group by Ciu.CodDepartamento,  Ciu.CodCiudad,  VDe.CodArea, "
                            + " Car.CodCargoTipo,  VDe.Grado, Cl.ColeccionAlias";

                        // Param positions map to 0 Anio, 1 Semestre, 2 CiudadIni, 3 CiudadFin, 4
                        // Esquemas. Semestre 1 gives the window January 1 to June 30 of Anio; any
                        // other value gives July 1 to December 31. Liq.Fecha must fall in that
                        // window. Per vinculation, the detail row used is the one with the latest
                        // FechaIni on or before the window's end whose FechaFin is empty or on or
                        // after the window's start.
                        Motor.ValorParam(prmConsulta, "Anio", ResultadoParametro(0));
                        Motor.ValorParam(prmConsulta, "Semestre", ResultadoParametro(1));
                        Motor.ValorParam(prmConsulta, "CiudadIni", ResultadoParametro(2));
                        Motor.ValorParam(prmConsulta, "CiudadFin", ResultadoParametro(3));
                        Motor.ValorParam(prmConsulta, "Esquemas", ResultadoParametro(4));

                        prmConsulta.Connection = cnBD;

                        using (IDataReader drdDatos = prmConsulta.ExecuteReader())
                        {
                            while (drdDatos.Read())
                            {
                                sLinea.Clear();
                                // The reader yields DBNull for SQL NULL, and its ToString is
                                // empty, so a null column leaves an empty field rather than
                                // dropping the separator.
                                sLinea.Append(drdDatos["anio"]?.ToString() + sSeparador);
                                sLinea.Append(drdDatos["coddepartamento"]?.ToString() + sSeparador);
                                sLinea.Append(drdDatos["codciudad"]?.ToString() + sSeparador);
                                sLinea.Append(drdDatos["semestre"]?.ToString() + sSeparador);
                                sLinea.Append(drdDatos["codarea"]?.ToString() + sSeparador);
                                sLinea.Append(drdDatos["codcargotipo"]?.ToString() + sSeparador);
                                sLinea.Append(drdDatos["grado"]?.ToString() + sSeparador);
                                // The alias is the only field sent through funcion.LPad, with
                                // width 2 and fill '0'.
                                sLinea.Append(funcion.LPad(drdDatos["codigodevengo"].ToString(), 2, '0') + sSeparador);
                                // Last field, so no trailing separator; Append calls ToString, so
                                // the decimal mark follows the current culture.
                                sLinea.Append(drdDatos["valor"]);

                                // The returned builder replaces sLinea, so the next row clears
                                // that instance.
                                if (bCterEspeciales)
                                    sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);

                                prcHerramientas.GenerarNodoGuia(drdDatos);
                                iLinea = prcHerramientas.EscribirLinea(sLinea, true, false, iLinea);
                            }
                        }
                    }

                    // Finish, store, then mark finished. If storing throws, the catch records an
                    // error instead. With no matching rows, an empty file is still stored and
                    // marked finished.
                    prcHerramientas.TerminarGeneracionArchivo();
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // The exception is not rethrown; its full text becomes the request's error
                // message.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// Must precede Ejecutar. It keeps the parameter XML, request code and flags, then sets the
        /// request to in process through a new PeticionBD.
        /// </summary>
        public void Inicializar(string ParamXML, Int64 pCodPeticion, Boolean CterEspeciales, Boolean ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            bCterEspeciales= CterEspeciales;
            bArchivoBase = ArchivoBase;

            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Re-parses sParamXML on every call and returns the Valor of the Param at iIndex under
        /// PeticionReporte/Params. A non-decimal Cod throws FormatException. A missing element or
        /// an index past the last Param ends in a NullReferenceException. Either one lands in
        /// Ejecutar's catch.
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

            // TipoDato "F" means a date written yyyy/MM/dd and parsed exactly. Every other type is
            // returned as raw text, so Semestre "1" stays a string.
            if (sTipo == "F")
                ValRetorno = DateTime.ParseExact(nodPar.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                ValRetorno = nodPar.SelectSingleNode("Valor").InnerText.ToString();

            return ValRetorno;
        }
    }
}
