/*
 * Builds a comma-separated payroll accounting interface file for one request and stores it as TXT.
 * Inicializar keeps the request XML, the request code and two flags. Ejecutar then reads four
 * filters through ResultadoParametro, runs one grouped query over the liquidation, writes one line
 * per grouped row and then two control lines. Inicializar has to run before Ejecutar, because
 * ResultadoParametro parses the XML it stores and every status change uses the code it sets.
 * Writing goes through one HerramientasReportes instance in a fixed order: start, write lines,
 * finish, insert.
 */
using System;
using System.Data;
using System.Text;
using System.Xml;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements IArchivosPLanos, so a caller drives it with Inicializar and then Ejecutar; the
    /// fields hold the state of one request between those calls.
    /// </summary>
    public class InterfazContable2 : BaseBD, IArchivosPLanos
    {

        #region Inicializar Variables

        /// <summary>
        /// Created once in the constructor and shared by Ejecutar and ErrorControlado, so every
        /// line of a run goes to the same output.
        /// </summary>
        HerramientasReportes prcHerramientas;//declaracion de la clase de procesos  
        IDbConnection cnBD;
        /// <summary>
        /// Created in the constructor and created again in Inicializar; status changes made before
        /// Inicializar use the first instance.
        /// </summary>
        PeticionBD bdPeticion;
        UtilHG Funcion;
        UtilRptBD Util;
        Int64 CodPeticion;//Valor de la peticion del archivo
        /// <summary>
        /// When true, every written line, control lines included, passes through
        /// ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        Boolean bCterEspeciales; //Variable que me controla la validacion si la empresa requiere caracteres especiales
        /// <summary>
        /// Passed both to inicializarGeneracionArchivo and to InsertarArchivoPlano, so the two
        /// calls see the same setting.
        /// </summary>
        Boolean bArchivoBase;
        /// <summary>
        /// Stays empty until Inicializar; ResultadoParametro parses it on every call.
        /// </summary>
        string sParamXML = "";

        public InterfazContable2(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);

        }

        #endregion

        /// <summary>
        /// Ejecutar con parametros que se requieren en el ThreadStart
        /// </summary>
        /// <param name="o"></param>
        public void Ejecutar(object o)
        {
            // Ignores its argument; the overload only lets the method be used as a parameterized
            // thread entry point.
            Ejecutar();
        }

        public void Ejecutar()
        {
            string sNombre = "InterfazContable2";
            string sOrigen = "InterfazContable2";
            // Used as the field separator between columns, not as a decimal mark.
            string sSepDecimal = ",";
            // Counts data rows and then the two control lines, and only feeds progress messages.
            decimal Cont = 0;
            StringBuilder Detalle = new StringBuilder();
            // Holds the value taken from the last row read, so both control lines reuse the
            // cost-center piece of the final detail row.
            string sCentroCosto = "";
            int iTR = 0;
            decimal Valor1 = 0;
            decimal NReg1 = 0;
            decimal Valor1Total = 0;
            decimal Valor2 = 0;
            decimal NReg2 = 0;
            decimal Valor2Total = 0;

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // 1. Inicializa la generacion y toma el consecutivo
                    prcHerramientas.inicializarGeneracionArchivo(sNombre, sOrigen, bArchivoBase);
                                                           

                    using (IDbCommand cmD = Motor.CrearCommand(cnBD))
                    {
                        #region Prepara comando para la consulta 

                        // TR is 1 for 'I' concepts and 2 for 'D' concepts. The two left joins map
                        // the concept and the third party to output codes, with the concept alias
                        // list chosen by type, so unmapped rows still appear with null codes.
                        // Values are summed per type, payroll, concept code and third-party code,
                        // and ORDER BY TR makes every type 1 row come before any type 2 row.
                        cmD.CommandText = "Select Case l.TipoConcepto When 'I' Then 1 When 'D' Then 2 End TR, " +
                                                    "lb.CodNomina, anc.CodSalida Concepto, ant.CodSalida Tercero, sum(l.Valor) Valor  " +
                                           "From ( " +
                                                    "((( Liquidacion_TCL l " +
                                                              "Inner Join LiquidacionBase_TCL lb " +
                                                              "On lb.CodNomina=l.CodNomina And lb.NumVinculacion=l.NumVinculacion) " +
                                                              "Inner Join VinculacionDet_TPP vd " +
                                                              "On vd.NumVinculacion=lb.NumVinculacion And vd.VinculacionDet=lb.VinculacionDet) " +
                                                              "Left Join AliasNumeroDet_TH anc " +
                                                              "On anc.CodEntrada=l.CodConcepto And anc.CodAliasNumero=case l.TipoConcepto When 'I' Then 'INTCONT2ING' Else 'INTCONT2DED' End) " +
                                                              "Left Join AliasNumeroDet_TH ant " +
                                                              "On ant.CodEntrada="+ Motor.Sql.ConvChar( "l.CodTercero") + 
                                                              " And ant.CodAliasNumero='INTCONT2TER') " +
                                           "Where l.TipoConcepto in('I','D') " +
                                           "And lb.CodNomina=" + Motor.CrearParam(cmD, "Liquidacion") +
                                           " And vd.CodCentroCosto like " + Motor.CrearParam(cmD, "CentroCosto") +
                                           " And Exists( " +
                                                    "Select 'X' From EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp " +
                                                    "Where eg.CodEsquema=vd.CodEsquema " +
                                                    "And gp.CodProcedencia=l.CodProcedencia " +
                                                    "And eg.CodEsquemaGrupo=" + Motor.CrearParam(cmD, "Esquemas") +
                                                    " And gp.CodGrupoProcedencia=" + Motor.CrearParam(cmD, "Procedencias") +
                                                    " )" +
                                            "Group by l.TipoConcepto,lb.CodNomina,anc.CodSalida,ant.CodSalida " +
                                            "Order by TR,anc.CodSalida,ant.CodSalida";

                        // Parameters are positional: XML Param 0 is the payroll code, 1 the schema
                        // group, 2 the procedence group and 3 the cost-center pattern. Reordering
                        // the Params in the request XML changes which filter gets which value.
                        // Because CentroCosto is compared with LIKE, wildcard characters in that
                        // value widen the match.
                        Motor.ValorParam(cmD, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(cmD, "Esquemas", ResultadoParametro(1));
                        Motor.ValorParam(cmD, "Procedencias", ResultadoParametro(2));
                        Motor.ValorParam(cmD, "CentroCosto", ResultadoParametro(3));
                        #endregion

                        using (IDataReader dr = cmD.ExecuteReader())
                        {
                            // Set once before the loop, so the request shows as in process even
                            // when the query returns no rows.
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Registros Tipo 1");
                            while (dr.Read())
                            {
                                #region Ciclo de registros
                                Cont += 1;
                                // TR and the summed value are read as text and parsed; a null in
                                // either column makes Parse throw and sends the run to the catch
                                // block.
                                iTR = Int32.Parse(dr.GetValue(0).ToString());
                                Valor1 = Decimal.Parse(dr.GetValue(4).ToString());
                                // Column 1 is the payroll code, cut through Funcion.Substr with
                                // arguments 1 and 6; that one piece fills both cost-center fields
                                // of the line.
                                sCentroCosto = Funcion.Substr(dr.GetValue(1).ToString(),1,6);

                                // The builder is reused, so it is cleared before each row; a row
                                // with a TR other than 1 or 2 would write an empty line.
                                Detalle.Clear();

                                #region Actualiza Peticion
                                // Updates the request status only on row 1 and on every 500th row
                                // (500, 1000, ...), which keeps database writes low on large
                                // results.
                                if (Cont == 1 || Cont % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Registros Tipo " + iTR.ToString() + " - Fila: " + Cont.ToString());
                                #endregion

                                #region TIPO1
                                // Type 1 layout: "1,<concept or fallback text>,1,<value>,<cost
                                // center>,<cost center>", six fields.
                                if (iTR == 1)
                                {
                                    Detalle.Append(iTR.ToString() + sSepDecimal);
                                    Detalle.Append(Funcion.Nvl(dr, 2, "Conceptos no parametrizados") + sSepDecimal);
                                    Detalle.Append("1" + sSepDecimal);
                                    Detalle.Append(Valor1.ToString() + sSepDecimal);
                                    Detalle.Append(sCentroCosto + sSepDecimal);
                                    Detalle.Append(sCentroCosto);
                                    // Count and total for type 1 feed the first control line.
                                    NReg1 += 1;
                                    Valor1Total += decimal.Parse(Valor1.ToString());
                                }
                                #endregion

                                #region TIPO2
                                // Type 2 layout adds the third-party code in place of the fixed
                                // "1", then an empty field and a final "N": "2,<concept>,<third
                                // party>,<value>,<cc>,<cc>,,N".
                                if (iTR == 2)
                                {
                                    Detalle.Append(iTR.ToString() + sSepDecimal);
                                    Detalle.Append(Funcion.Nvl(dr, 2, "Conceptos no parametrizados") + sSepDecimal);
                                    Detalle.Append(Funcion.Nvl(dr, 3, "Terceros no parametrizados") + sSepDecimal);
                                    Detalle.Append(Valor1.ToString() + sSepDecimal);
                                    Detalle.Append(sCentroCosto + sSepDecimal);
                                    Detalle.Append(sCentroCosto + sSepDecimal);
                                    Detalle.Append(sSepDecimal);
                                    Detalle.Append("N");
                                    NReg2 += 1;
                                    Valor2Total += decimal.Parse(Valor1.ToString());
                                }
                                #endregion

                                // The method returns a builder that is assigned back to Detalle,
                                // so the next Clear acts on whatever instance it returned.
                                if (bCterEspeciales)
                                    Detalle = prcHerramientas.ReemplazarCaracteresEspeciales(Detalle);

                                // Receives the reader positioned on the current row before the
                                // line is written; control lines are not passed to it.
                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(Detalle, true);
                                #endregion
                            }
                        }
                    }

                    #region Escribe RegistrosControl

                    // Control lines are written after the reader closes; Cont keeps counting from
                    // the last detail row.
                    Cont += 1;
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Registros Tipo 3 - Fila: " + Cont.ToString());
                    Detalle.Clear();
                    Detalle.Append("3" + sSepDecimal);
                    // Second field is the type digit glued to the cost-center piece, e.g. "ABC123"
                    // gives "1ABC123"; with no detail rows the count and total are both 0.
                    Detalle.Append("1" + sCentroCosto + sSepDecimal);
                    Detalle.Append(NReg1.ToString() + sSepDecimal);
                    Detalle.Append(Valor1Total.ToString());
                    if (bCterEspeciales)
                        Detalle = prcHerramientas.ReemplazarCaracteresEspeciales(Detalle);
                    prcHerramientas.EscribirLinea(Detalle, true);

                    // Same layout as the previous control line, carrying the type 2 count and
                    // total.
                    Cont += 1;
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Registros Tipo 3 - Fila: " + Cont.ToString());
                    Detalle.Clear();
                    Detalle.Append("3" + sSepDecimal);
                    Detalle.Append("2" + sCentroCosto + sSepDecimal);
                    Detalle.Append(NReg2.ToString() + sSepDecimal);
                    Detalle.Append(Valor2Total.ToString());
                    if (bCterEspeciales)
                        Detalle = prcHerramientas.ReemplazarCaracteresEspeciales(Detalle);
                    prcHerramientas.EscribirLinea(Detalle, true);
                    #endregion

                    #region Finaliza la Generacion del Archivo
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    // The file is finished before it is inserted and before the request is marked
                    // Terminado.
                    prcHerramientas.TerminarGeneracionArchivo();
                    #endregion

                    #region Base de datos Archivo Plano
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    //Llama el proceso en la base de datos para insertar el archivo               
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                    // Reached only when every earlier step succeeded; any exception skips it.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    #endregion

                } //Cierra la conexion
            }
            catch (Exception ex)
            {
                // Any failure in parsing, querying or writing ends the run with Error status and
                // the full exception text. Nothing is rethrown, and TerminarGeneracionArchivo is
                // not called on this path.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // cnBD is a field, so the check runs on whatever connection the using block
                // created.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Writes the message as one line through the shared writer, without special-character
        /// replacement.
        /// </summary>
        public void ErrorControlado(string Mensaje)
        {
            StringBuilder sDetalle = new StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(sDetalle, true);
        }


        /// <summary>
        /// Stores the request state Ejecutar relies on and records the first status,
        /// "Iniciando...".
        /// </summary>
        public void Inicializar(string ParamXML, Int64 pCodPeticion, Boolean CterEspeciales, Boolean ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;

            //Se valida si la empresa requiere caracteres especiales
            bCterEspeciales = CterEspeciales;

            //Valida si el Archivo es Base para salir por la ruta configurada o por la ruta que designe el usuario
            bArchivoBase = ArchivoBase;

            //Instancia la clase PeticionBD para actualizar el estado del proceso en la BD
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Parses sParamXML again on each call and takes the zero-based iIndex-th Param under
        /// Params of the first PeticionReporte. If the index is past the last Param, the node list
        /// yields null and the next access throws.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object vValor;
            string sTipo;
            XmlDocument xmlParams = new XmlDocument();
            xmlParams.LoadXml(sParamXML);
            XmlNode ndPeticionReporte = xmlParams.GetElementsByTagName("PeticionReporte")[0];
            XmlNode ndParam = ndPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod is parsed but never used further; a non-numeric Cod still throws
            // FormatException.
            iCod = Decimal.Parse(ndParam.SelectSingleNode("Cod").InnerText);
            sTipo = ndParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // Type "F" values must match "yyyy/MM/dd" exactly, read with the current culture; a
            // mismatch throws into Ejecutar's catch. Every other type is returned as text, so
            // numeric filters reach the query as strings.
            if (sTipo == "F")
                vValor = DateTime.ParseExact(ndParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                vValor = ndParam.SelectSingleNode("Valor").InnerText.ToString();

            return vValor;
        }
    }
}
