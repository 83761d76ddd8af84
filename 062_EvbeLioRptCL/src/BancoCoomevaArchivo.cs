/*
 * Builds a flat payroll payment file in two passes over one open connection: first a header line
 * for the paying legal entity, then one detail line per employee document and account carrying the
 * truncated net of income minus deductions. Inicializar must run first, because it stores the
 * request XML that ResultadoParametro reparses on every call and marks the request as in process.
 * The XML parameters are read by position: 0–4 are the detail filters, 5 is the payment date, 6 is
 * the origin account and 7 is the legal entity code. Lines go through the shared
 * HerramientasReportes instance, which is set up, written, patched with the row count and total,
 * finished and stored in that order. Progress, completion and any exception are recorded on the
 * request through PeticionBD.
 */
using System;
using System.Data;
using System.Xml;
using System.Text;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    public class BancoCoomevaArchivo : BaseBD, IArchivosPLanos
    {
        HerramientasReportes prcHerramientas;
        IDbConnection cnBD;       
        PeticionBD bdPeticion;
        UtilHG Funcion;
        UtilRptBD Util;

        /// <summary>
        /// Request identifier that every CambiarEstado call reports against; only Inicializar sets
        /// it.
        /// </summary>
        long CodPeticion;
        bool bCterEspeciales;
        bool bArchivoBase;
        /// <summary>
        /// Holds the request XML as text; Inicializar must fill it before Ejecutar, since each
        /// parameter read loads it again.
        /// </summary>
        string sParamXML = "";

        /// <summary>
        /// Every helper is built on the Motor inherited from BaseBD.
        /// </summary>
        public BancoCoomevaArchivo(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);            
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Object overload that ignores its argument and runs the full generation.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Picks the zero-based Param at iIndex under Params of the first PeticionReporte element;
        /// an index past the end gives a null node and a NullReferenceException, and a non-numeric
        /// Cod throws FormatException.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            object Result;
            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml(sParamXML);
            XmlNode ElementPrincipal = xDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode ElementParam = ElementPrincipal.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            decimal decCod = decimal.Parse(ElementParam.SelectSingleNode("Cod").InnerText);
            string sTipoDato = ElementParam.SelectSingleNode("TipoDato").InnerText.ToString();
            // TipoDato "F" returns a DateTime read with the exact pattern yyyy/MM/dd; any other
            // type returns the raw Valor text, so callers convert it themselves.
            if (sTipoDato=="F")
                Result = DateTime.ParseExact(ElementParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                Result = ElementParam.SelectSingleNode("Valor").InnerText.ToString();            
            return Result;
        }

        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {                      
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            // Ejecutar reads only these two fields: bCterEspeciales decides special-character
            // replacement per line, and bArchivoBase goes to file setup and storage.
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            
            // A new PeticionBD replaces the one from the constructor before the request is marked
            // in process with "Iniciando...".
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        public void Ejecutar()
        {
            StringBuilder sLinea = new StringBuilder();
            const string cNomArchivo = "BancoCoomevaArchivo";
            const string cNomTabla = "BancoCoomeva";

            decimal decNroReg = 0;
            decimal decLiqVal = 0;
            decimal decTotLiq = 0;

            long lSecLinea = 0;
            string sFila;

            try
            {
                // cnBD is a field so the finally block can still inspect it; both queries share
                // this connection.
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // Called before any line is written, with the file name, table name and
                    // base-file flag.
                    prcHerramientas.inicializarGeneracionArchivo(cNomArchivo, cNomTabla, bArchivoBase);

                    // ENCABEZADO
                    using (IDbCommand DbCommand1 = Motor.CrearCommand(cnBD))
                    {
                        // Header query returns the legal entity matching parameter 7; if no row
                        // matches, no header line is written but the detail pass still runs.
                        DbCommand1.CommandText = "Select  pj.NitPersonaJuridica, pj.DigitoVerificacion, " +
                                                         "      pj.PersonaJuridica " +
                                                         "From PersonaJuridica_TPP pj " +
                                                         "Where pj.CodPersonaJuridica=" + Motor.CrearParam(DbCommand1, "PersonaJuridica");

                        Motor.ValorParam(DbCommand1, "PersonaJuridica", ResultadoParametro(7));

                        using (IDataReader DbDataReader1 = DbCommand1.ExecuteReader())
                        {

                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Encabezado");

                            // Parameter 5 is turned into text and parsed back with DateTime.Parse,
                            // so a typed "F" value round-trips through current-culture text.
                            DateTime dPagoAbono = DateTime.Parse(ResultadoParametro(5).ToString());
                            string sCuentaOrigen = (ResultadoParametro(6)).ToString();

                            while (DbDataReader1.Read())
                            {
                                sLinea.Clear();
                                // Header layout is NIT joined with the check digit at width 20,
                                // origin account at width 4, payment date as yyyyMMdd, then runs
                                // built from '|' at widths 5 and 11 around "0" and before "00";
                                // those widths match the row count and total later passed to
                                // SobreEscribir.
                                sLinea.Append(Funcion.LPad(DbDataReader1.GetValue(0).ToString() + DbDataReader1.GetValue(1).ToString(), 20, ' '));
                                sLinea.Append(Funcion.LPad(sCuentaOrigen.ToString(), 4, ' '));
                                sLinea.Append(dPagoAbono.ToString("yyyyMMdd"));
                                sLinea.Append(Funcion.LPad("|", 5, '|'));
                                sLinea.Append("0" + Funcion.LPad("|", 11, '|') + "00");

                                //-- Caracteres Especiales
                                if (bCterEspeciales)
                                    sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);
                                prcHerramientas.GenerarNodoGuia(DbDataReader1);
                                // The header write passes true as the third argument and carries
                                // the returned sequence in lSecLinea.
                                lSecLinea = prcHerramientas.EscribirLinea(sLinea, true, true, lSecLinea);

                            }
                            DbDataReader1.Close();
                        }
                    }


                    // DETALLE DE LA TRANSACCION

                    using (IDbCommand DbCommand2 = Motor.CrearCommand(cnBD))
                    {
                        // Groups by employee document and account, summing income and deduction
                        // totals over rows that pass the schema, origin and bank-group check in
                        // EXISTS; CentroCosto is compared with like and no added wildcards, so any
                        // pattern characters must come in parameter 3 itself.
                        DbCommand2.CommandText = "Select e.NumDocumento, lb.NumCuenta, " +
                                                 "      Sum(s.SumaIngresos), Sum(s.SumaEgresos) " +
                                                 "From Empleado_TPP e, Vinculacion_TPP v, VinculacionDet_TPP vd, " +
                                                 "     LiquidacionBase_TCL lb, SumIngresosEgresos_VICL s " +
                                                 "Where vd.NumVinculacion=lb.NumVinculacion And " +
                                                 "      vd.VinculacionDet=lb.VinculacionDet And " +
                                                 "      v.NumVinculacion=lb.NumVinculacion And " +
                                                 "      e.CodEmpleado=v.CodEmpleado And " +
                                                 "      s.CodNomina=lb.CodNomina And " +
                                                 "      s.NumVinculacion=lb.NumVinculacion And  " +
                                                 "      lb.CodNomina=" + Motor.CrearParam(DbCommand2, "Liquidacion") + " And " +
                                                 "      vd.CodCentroCosto like " + Motor.CrearParam(DbCommand2, "CentroCosto") + " And " +
                                                 "      Exists( Select 'X' From EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp,BancoGrupoDet_TCL bg " +
                                                 "              Where eg.CodEsquema=vd.CodEsquema And " +
                                                 "                    gp.CodProcedencia=s.CodProcedencia And " +
                                                 "                    bg.CodBanco=lb.CodBanco And " +
                                                 "                    eg.CodEsquemaGrupo=" + Motor.CrearParam(DbCommand2, "Esquemas") + " And " +
                                                 "                    gp.CodGrupoProcedencia=" + Motor.CrearParam(DbCommand2, "Procedencias") + " And " +
                                                 "                    bg.CodBancoGrupo=" + Motor.CrearParam(DbCommand2, "BancoGrupo") + ") " +
                                                 "Group By e.NumDocumento, lb.NumCuenta";

                        // Values are bound by name, so this order need not follow the placeholder
                        // order in the SQL; indexes 0–4 are liquidation, schema group, origin
                        // group, cost center and bank group.
                        Motor.ValorParam(DbCommand2, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(DbCommand2, "Esquemas", ResultadoParametro(1));
                        Motor.ValorParam(DbCommand2, "Procedencias", ResultadoParametro(2));
                        Motor.ValorParam(DbCommand2, "CentroCosto", ResultadoParametro(3));                        
                        Motor.ValorParam(DbCommand2, "BancoGrupo", ResultadoParametro(4));

                        using (IDataReader DbDataReader2 = DbCommand2.ExecuteReader())
                        {

                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle");

                            while (DbDataReader2.Read())
                            {
                                // Column 1 (account number), with "0" passed as the fallback for a
                                // null value.
                                sFila = Funcion.Nvl(DbDataReader2, 1, "0").ToString();

                                decNroReg++;
                                // Status is refreshed on the first row and every 500th, so a
                                // 1,234-row run reports at rows 1, 500 and 1000.
                                if ((decNroReg == 1) || (decNroReg % 500 == 0))
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + decNroReg.ToString());

                                // Net pay is income minus deductions, truncated toward zero:
                                // 1500.75 - 200.30 = 1300.45 becomes 1300, and -12.70 becomes -12;
                                // the total adds these truncated values, so it equals the sum of
                                // the amounts on the lines.
                                decLiqVal = decimal.Parse(DbDataReader2.GetValue(2).ToString()) - decimal.Parse(DbDataReader2.GetValue(3).ToString());
                                decLiqVal = decimal.Truncate(decLiqVal);                                

                                decTotLiq = decTotLiq + decLiqVal;
                                decTotLiq = decimal.Parse(decTotLiq.ToString());
                                decTotLiq = decimal.Truncate(decTotLiq);

                                sLinea.Clear();
                                sLinea.Append(Funcion.LPad(DbDataReader2.GetValue(0).ToString(), 20, ' '));
                                sLinea.Append(Funcion.LPad(sFila, 20, ' '));
                                sLinea.Append("+");
                                // Value at width 11 padded with '0', placed after the fixed '+'
                                // and followed by "00"; 11 is also the width of the total written
                                // later.
                                sLinea.Append(Funcion.LPad(decLiqVal.ToString(), 11, '0'));
                                sLinea.Append("00");

                                //-- Caracteres Especiales
                                if (bCterEspeciales)
                                    sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);
                                prcHerramientas.GenerarNodoGuia(DbDataReader2);
                                // Detail writes pass false and 0 and discard the returned
                                // sequence.
                                prcHerramientas.EscribirLinea(sLinea, true, false, 0);
                            }
                            DbDataReader2.Close();
                        }
                    }


                    // Sobre escribir la cantidad de filas.
                    prcHerramientas.SobreEscribir(1, Funcion.LPad(decNroReg.ToString(), 5, '0'));

                    // Sobre Escribir el valor Total.
                    prcHerramientas.SobreEscribir(2, Funcion.LPad(decTotLiq.ToString(), 11, '0'));

                    // Terminar de Generar el archivo.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    // Runs only after both SobreEscribir patches; InsertarArchivoPlano then stores
                    // the result as TXT under CodPeticion before the request is marked Terminado.
                    prcHerramientas.TerminarGeneracionArchivo();

                    // Insertar el archivo plano en la tabla ArchivoPlano_TCL                
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);

                    // Mensaje Proceso Terminado Satisfactoriamente
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // Any failure in parsing, querying or writing lands here: the exception goes to
                // UtilHG.EventoCatch, and its full text becomes the Error status.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the field connection only when it is still open, so a connection that
                // never opened or is already closed is left alone.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }

        }
    }
}
