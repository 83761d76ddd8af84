/*
 * Produces a flat dispersion payment file with one fixed-layout line per employee, account and
 * account type, carrying the name, account, truncated net pay and identification. Inicializar must
 * run first to store the request XML, the petition code and the two flags. ResultadoParametro then
 * reads positional parameters 0–4 from that XML as liquidation, schema group, origin group, bank
 * code and cost center. Ejecutar opens a connection, starts the file through HerramientasReportes
 * and writes each row of a single grouped query, then finishes and stores the file only when at
 * least one row was written. Progress and the final or error status are reported on the request
 * through PeticionBD.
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
    public class BancoCorpBancaDispersionArchivo : BaseBD, IArchivosPLanos
    {
        HerramientasReportes prcHerramientas;
        IDbConnection cnBD;        
        PeticionBD bdPeticion;

        long CodPeticion;
        bool bCterEspeciales;
        bool bArchivoBase;

        UtilHG Funcion;

        /// <summary>
        /// Set by Inicializar and reparsed by every ResultadoParametro call; Ejecutar reads five
        /// parameters, so the XML is loaded five times per run.
        /// </summary>
        string sParamXML = "";

        /// <summary>
        /// Helpers share the Motor inherited from BaseBD; Inicializar replaces bdPeticion again.
        /// </summary>
        public BancoCorpBancaDispersionArchivo(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);            
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
        }

        /// <summary>
        /// Ignores its argument and runs the generation.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Param lookup is zero-based within Params of the first PeticionReporte element; an index
        /// past the end gives a null node and a NullReferenceException, and a non-numeric Cod
        /// throws FormatException.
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
            // Only TipoDato "F" is converted, to a DateTime with the pattern yyyy/MM/dd; every
            // other type comes back as the Valor string for the database layer to bind.
            if (sTipoDato == "F")
                Result = DateTime.ParseExact(ElementParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                Result = ElementParam.SelectSingleNode("Valor").InnerText.ToString();
            return Result;
        }

        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // A fresh PeticionBD is built before the request is set to in process with
            // "Iniciando...".
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        public void Ejecutar()
        {
            StringBuilder sLinea;

            const string cNomArchivo = "BancoCorpBancaDispersionArchivo";
            const string cNomTabla = "BancoCorpBancaDispersion";

            long lSecLinea = 0;

            try
            {

                // cnBD is a field so the finally block can check it after an exception.
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    prcHerramientas.inicializarGeneracionArchivo(cNomArchivo, cNomTabla, bArchivoBase);

                    // Created without a connection; the connection is assigned just before
                    // ExecuteReader.
                    using (IDbCommand DbCommand1 = Motor.CrearCommand())
                    {
                        // Net per row is SUMAINGRESOS - SUMAEGRESOS, summed per employee, account
                        // and account type. The EXISTS inside the join keeps only rows whose
                        // schema and origin belong to the requested groups. The WHERE limits rows
                        // to one liquidation and one bank, and to cost centers containing the
                        // given text, since that text is wrapped in '%' on both sides through
                        // Motor.Sql.Concat. The loop reads columns 0–5 by position: record type,
                        // name, account, account type, value and identification.
                        DbCommand1.CommandText = "SELECT        '1'                                                                                    AS TIPOREGISTRO,                                            " +
                                                 "                                                                                                                                                  " +
                                                 "              EM.EMPLEADO                                                                             NOMBRE,                                     " +
                                                 "                                                                                                                                                  " +
                                                 "              BS.NUMCUENTA                                                                            CUENTA,                                     " +
                                                 "       TIPOCUENTA,                                                                             " +
                                                 "                    SUM(NT.NETO)                                                                           VALOR,                                      " +
                                                 "                                                                                                                                                  " +
                                                 "              EM.NUMDOCUMENTO                                                                         IDENTIFICACION                              " +
                                                 " FROM          LIQUIDACIONBASE_TCL     BS                                                              " +
                                                 " INNER JOIN    VINCULACIONDET_TPP      VD ON VD.NUMVINCULACION = BS.NUMVINCULACION                     " +
                                                 "                                            AND VD.VINCULACIONDET = BS.VINCULACIONDET                     " +
                                                 " INNER JOIN    EMPLEADO_VIPP           EM ON EM.CODEMPLEADO = VD.CODEMPLEADO                           " +
                                                 " INNER JOIN    INFORMACIONBANCARIA_TPP BC ON BC.CODEMPLEADO = VD.CODEMPLEADO                           " +
                                                 "                                          AND BC.NUMCUENTA = BS.NUMCUENTA                             " +
                                                 " INNER JOIN     (                                                                                     " +
                                                 "                        SELECT CODNOMINA, NUMVINCULACION, SUMAINGRESOS - SUMAEGRESOS AS NETO, CODPROCEDENCIA  " +
                                                 "                          FROM SUMINGRESOSEGRESOS_VICL NETO                                          " +
                                                 "                       ) NT ON NT.CODNOMINA = BS.CODNOMINA AND NT.NUMVINCULACION = BS.NUMVINCULACION     " +
                                                 "           AND EXISTS    (                                                                             " +
                                                 "                            SELECT *                                                                  " +
                                                 "                              FROM      ESQUEMAGRUPODET_TCL     eg,                                 " +
                                                 "                                        GRUPOPROCEDENCIADET_TCL pg                                  " +
                                                 "                             WHERE     eg.codesquema           = VD.codesquema                     " +
                                                 "                               AND     pg.codprocedencia       = NT.codprocedencia                 " +
                                                 "                               AND     eg.codesquemagrupo      = " + Motor.CrearParam(DbCommand1, "Esquemas") +        "                 " +
                                                 "                               AND     pg.codgrupoprocedencia  = " + Motor.CrearParam(DbCommand1, "Procedencias") +    "               " +
                                                 "                           )                                                                          " +
                                                 " WHERE       BS.CODNOMINA    = " + Motor.CrearParam(DbCommand1, "Liquidacion") +    "       " +
                                                 "       AND   BC.CODBANCO     = " + Motor.CrearParam(DbCommand1, "CodBanco") +   "       " +
                                                 "       AND   VD.CodCentroCosto like '%'" + Motor.Sql.Concat() + Motor.CrearParam(DbCommand1, "CentroCosto") + Motor.Sql.Concat() + "'%'" +
                                                 " GROUP BY EM.EMPLEADO,                                                                          " +
                                                 "          BS.NUMCUENTA,                                                                         " +
                                                 "          BC.CODCUENTATIPO,                                                                     " +
                                                 "          EM.NUMDOCUMENTO,                                                                      " +
                                                 "          TIPOCUENTA                                                                            ";

                        // Bound by name, so the order here need not follow the SQL placeholders;
                        // position 3 is the bank code and position 4 the cost center.
                        Motor.ValorParam(DbCommand1, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(DbCommand1, "Esquemas", ResultadoParametro(1));
                        Motor.ValorParam(DbCommand1, "Procedencias", ResultadoParametro(2));
                        Motor.ValorParam(DbCommand1, "CodBanco", ResultadoParametro(3));                        
                        Motor.ValorParam(DbCommand1, "CentroCosto", ResultadoParametro(4));

                        DbCommand1.Connection = cnBD;                        

                        int iCont = 0;
                        decimal decValor = 0;
                        using (IDataReader DbDataReader1 = DbCommand1.ExecuteReader())
                        {
                            while (DbDataReader1.Read())
                            {
                                iCont++;

                                // Progress goes to the request on row 1 and then every 500 rows,
                                // e.g. at 1, 500 and 1000 for a 1,200-row run.
                                if ((iCont == 1) || (iCont % 500 == 0))
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iCont.ToString());

                                // Net value is truncated toward zero before formatting, so
                                // 98765.43 becomes 98765.
                                decValor = decimal.Truncate(decimal.Parse(DbDataReader1.GetValue(4).ToString()));

                                // A new builder for each row, because sLinea is reassigned to
                                // whatever ReemplazarCaracteresEspeciales returns.
                                sLinea = new StringBuilder();

                                // Record type comes first: the constant '1' from the query,
                                // written unpadded.
                                sLinea.Append(DbDataReader1.GetValue(0).ToString());

                                // Name padded to width 30 with spaces using RPad.
                                sLinea.Append(Funcion.RPad(DbDataReader1.GetValue(1).ToString(), 30, ' '));  //NOMBRE
                                // Account at width 9 padded with '0', then the unpadded account
                                // type and a literal "000".
                                sLinea.Append(Funcion.LPad(DbDataReader1.GetValue(2).ToString(), 9, '0'));

                                sLinea.Append(DbDataReader1.GetValue(3).ToString());
                                sLinea.Append("000");

                                // Value at width 13 padded with '0' plus "00", then 80 spaces from
                                // RPad on an empty string, the literal "05100" and the
                                // identification at width 12 padded with '0'.
                                sLinea.Append(Funcion.LPad(decValor.ToString(), 13, '0')+"00"); //VALOR
                                sLinea.Append(Funcion.RPad("", 80, ' '));
                                sLinea.Append("05100");
                                sLinea.Append(Funcion.LPad(DbDataReader1.GetValue(5).ToString(), 12, '0'));  // ---Cedula                                

                                if (bCterEspeciales)
                                    sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);
                                prcHerramientas.GenerarNodoGuia(DbDataReader1);
                                // Carries the returned sequence into the next call and passes
                                // false as the third argument.
                                lSecLinea = prcHerramientas.EscribirLinea(sLinea, true, false, lSecLinea);
                            }
                            DbDataReader1.Close();
                        }
                        // With no rows the file is neither finished nor stored, yet the request is
                        // still marked Terminado just below.
                        if (iCont > 0)
                        {
                            // Terminar de Generar el archivo.
                            prcHerramientas.TerminarGeneracionArchivo();

                            // Insertar el archivo plano en la tabla ArchivoPlano_TCL                
                            prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                        }

                        // Mensaje Proceso Terminado Satisfactoriamente
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    }
                }
            }
            catch (Exception ex)
            {
                // Records the full exception text as the Error status; this catch makes no
                // EventoCatch call.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the field connection only if it is still open.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }
    }
}
