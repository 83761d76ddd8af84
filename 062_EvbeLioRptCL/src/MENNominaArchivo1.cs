/*
 * Writes one month's income liquidation totals per employee as a semicolon-separated text file for
 * a report request. Inicializar has to be called first to store the parameter XML, request code
 * and flags and to mark the request in process. Ejecutar binds Anio, Mes and Esquemas from the XML
 * through ResultadoParametro. It runs one grouped query, formats each row into a line for
 * HerramientasReportes, then finishes and stores the file. It closes by setting the request to
 * finished, or to error with the exception text.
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
    public class MENNominaArchivo1: BaseBD, IArchivosPLanos
    {
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Held in a field so the finally block can close the connection opened inside the using
        /// statement.
        /// </summary>
        IDbConnection cnBD;
        ReporteBD bdReporte;
        PeticionBD bdPeticion;

        /// <summary>
        /// Assigned only in Inicializar and used for every state change and for the stored file.
        /// </summary>
        Int64 CodPeticion;
        /// <summary>
        /// Empty until Inicializar runs; ResultadoParametro cannot load an empty string, so
        /// Ejecutar would fail into its catch.
        /// </summary>
        string sParamXML = "";
        /// <summary>
        /// When true, each line goes through ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        bool bCterEspeciales;
        bool bArchivoBase;

        public MENNominaArchivo1(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
        }

        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Reports success or failure only through the request state, since no exception leaves
        /// this method.
        /// </summary>
        public void Ejecutar()
        {
            string sColeccion = "MENNominaArchivo1";
            string sSalida = "MENNominaArchivo1";
            string sSeparador = ";";

            Int64 iLinea = 0;
            StringBuilder sLinea = new StringBuilder();

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    prcHerramientas.inicializarGeneracionArchivo(sColeccion, sSalida, bArchivoBase);

                    using (IDbCommand prmConsulta = Motor.CrearCommand())
                    {
                        // Picks liquidations by payroll code, not by date: CodNomina must begin
                        // with Anio followed by Mes left-padded to two digits. For example, Mes
                        // "3" gives Anio then "03" then anything. The vinculation detail is the
                        // one LiquidacionBase points to. The city comes from the company's city.
                        // When the company's OrdenTerritorial is 'D', the city is "000"; otherwise
                        // it is the last three characters of the city code. Only non-group
                        // collections with the shown prefix count.
                        prmConsulta.CommandText =
                            " Select " + Motor.CrearParam(prmConsulta, "Anio") + " as anio, "
                            + " lpad(" + Motor.CrearParam(prmConsulta, "Mes") + ",2,'0') as mes, "
                            + " lpad(Ciu.CodDepartamento,2,'0') as coddepartamento, "
                            + " decode(E.OrdenTerritorial,'D','000',substr(Ciu.CodCiudad,-3)) as codciudad, "
                            + " AliasNumero_FRTH('R16606TIPODOC',Emp.CodTipoDocumento) as codtipodocumento, "
                            + " Emp.NumDocumento as numdocumento, "
                            + " Car.CodCargoTipo as cargotipo, "
                            + " Ubicacion_FRPP(VDe.CodSituacionLaboral,CCo.CodCentroCosto,CCo.CodPadre,2) as ubicacion, "
                            + " decode(VDe.CodArea,3,2,VDe.CodArea) as codarea, "
                            + " decode(VDe.CodNivelContratacion,3,5,4,3,99,9,VDe.CodNivelContratacion) as codnivelcontratacion, "
                            + " decode(Car.CodCargoTipo,3,AliasNumero_FRTH('R16606GRADO',Car.CodCargoNivel),VDe.Grado) as grado, "
                            + " Cl.ColeccionAlias as codigodevengo, "
                            + " sum(Liq.Valor) as valor "
                            + " From Liquidacion_TCL Liq, LiquidacionBase_TCL LqB, Empleado_TPP Emp, Empresa_TPP E, VinculacionDet_TPP VDe, "
                            + "  CentroCosto_TPP CCo, CargoEmpresa_TPP CEm, Cargo_TPP Car, Coleccion_TH Cl, ColeccionConcepto_TCL ClC, Ciudad_TH Ciu "
                            + " Where "
                            + "  LqB.NumVinculacion = liq.NumVinculacion "
                            + "  And LqB.CodNomina = liq.CodNomina "
                            + "  And VDe.NumVinculacion = LqB.NumVinculacion "
                            + "  And VDe.VinculacionDet = LqB.VinculacionDet "
                            + "  And Emp.CodEmpleado = VDe.CodEmpleado "
                            + "  And CEm.CodCargoEmpresa = VDe.CodCargoEmpresa "
                            + "  And CCo.CodCentroCosto = VDe.CodCentroCosto "
                            + "  And Car.CodCargo = CEm.CodCargo "
                            + "  And Ciu.CodCiudad = E.CodCiudad "
                            + "  and Exists( "
                            + "   Select * From EsquemaGrupoDet_TCL d "
                            + "   Where d.CodEsquema = VDe.CodEsquema "
                            + "   And d.CodEsquemaGrupo = " + Motor.CrearParam(prmConsulta, "Esquemas") + ") "
                            + "  and ClC.CodConcepto = Liq.CodConcepto "
                            + "  and Liq.TipoConcepto = 'I' "
                            + "  and Cl.CodColeccion = ClC.CodColeccion "
                            + "  and Cl.CodColeccion like 'MNED06IN%' "
                            + "  and Cl.EsGrupo = 'N' "
                            + " and Liq.CodNomina like "+ Motor.NombreParam("Anio") +"||lpad("+ Motor.NombreParam("Mes") +",2,'0')||'%' "
                            + " Group by Ciu.CodDepartamento, decode(E.OrdenTerritorial,'D','000',substr(Ciu.CodCiudad,-3)), "
                            + "  AliasNumero_FRTH('R16606TIPODOC',Emp.CodTipoDocumento), "
                            + "  Emp.NumDocumento, Car.CodCargoTipo, Ubicacion_FRPP(VDe.CodSituacionLaboral,CCo.CodCentroCosto,CCo.CodPadre,2), "
                            + "  decode(VDe.CodArea,3,2,VDe.CodArea), decode(VDe.CodNivelContratacion,3,5,4,3,99,9,VDe.CodNivelContratacion), "
                            + "  decode(Car.CodCargoTipo,3,AliasNumero_FRTH('R16606GRADO',Car.CodCargoNivel),VDe.Grado), Cl.ColeccionAlias ";

                        // Positions in Params: 0 Anio, 1 Mes, 2 Esquemas.
                        Motor.ValorParam(prmConsulta, "Anio", ResultadoParametro(0));
                        Motor.ValorParam(prmConsulta, "Mes", ResultadoParametro(1));
                        Motor.ValorParam(prmConsulta, "Esquemas", ResultadoParametro(2));

                        prmConsulta.Connection = cnBD;
                        // Each row sums Liq.Valor per employee document and per collection alias.
                        // The GROUP BY repeats every computed select expression, so changing one
                        // means changing both places.
                        using (IDataReader drdDatos = prmConsulta.ExecuteReader())
                        {
                            while (drdDatos.Read())
                            {
                                sLinea.Clear();
                                sLinea.Append(drdDatos["anio"]?.ToString() + sSeparador);
                                sLinea.Append(drdDatos["mes"]?.ToString() + sSeparador);
                                sLinea.Append(drdDatos["coddepartamento"]?.ToString() + sSeparador);
                                sLinea.Append(drdDatos["codciudad"]?.ToString() + sSeparador);
                                sLinea.Append(drdDatos["codtipodocumento"]?.ToString() + sSeparador);
                                sLinea.Append(drdDatos["numdocumento"]?.ToString() + sSeparador);
                                // Area 3 is written as 2, and the other areas pass through. For
                                // example, codnivelcontratacion maps 3 to 5, 4 to 3 and 99 to 9,
                                // leaving any other level unchanged. Grade comes from
                                // AliasNumero_FRTH on the cargo level when the cargo type is 3,
                                // otherwise from VDe.Grado.
                                sLinea.Append(drdDatos["cargotipo"]?.ToString() + sSeparador);
                                sLinea.Append(drdDatos["ubicacion"]?.ToString() + sSeparador);
                                sLinea.Append(drdDatos["codarea"]?.ToString() + sSeparador);
                                sLinea.Append(drdDatos["codnivelcontratacion"]?.ToString() + sSeparador);
                                sLinea.Append(drdDatos["grado"]?.ToString() + sSeparador);
                                // Unlike the alias in the semester files, this alias is written
                                // without padding. A null becomes an empty field because DBNull's
                                // ToString is empty.
                                sLinea.Append(drdDatos["codigodevengo"]?.ToString() + sSeparador);
                                // Closes the line without a separator. The decimal sum is
                                // formatted with the current culture.
                                sLinea.Append(drdDatos["valor"]);

                                // ReemplazarCaracteresEspeciales returns the builder used from
                                // here on, including by the next row's Clear.
                                if (bCterEspeciales)
                                    sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);

                                prcHerramientas.GenerarNodoGuia(drdDatos);
                                // The returned count is kept and passed back on the next write.
                                iLinea = prcHerramientas.EscribirLinea(sLinea, true, false, iLinea);
                            }
                        }
                    }

                    // Finish, store, then mark finished. If storing fails, the catch sets the
                    // error state instead. An empty result still yields a stored, finished file.
                    prcHerramientas.TerminarGeneracionArchivo();
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                // Logs the exception and saves its full text on the request; nothing is rethrown.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// Must run before Ejecutar. A new PeticionBD replaces the constructor's instance before
        /// the request is set to in process.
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
        /// Parses sParamXML each time and returns the Valor of the Param at iIndex. A non-decimal
        /// Cod throws FormatException. A missing node or an index past the end throws
        /// NullReferenceException, and Ejecutar's catch handles either one.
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

            // Only TipoDato "F" is converted, from exact yyyy/MM/dd text to DateTime. Every other
            // value, such as Mes, stays a string.
            if (sTipo == "F")
                ValRetorno = DateTime.ParseExact(nodPar.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                ValRetorno = nodPar.SelectSingleNode("Valor").InnerText.ToString();

            return ValRetorno;
        }
    }
}
