/*
 * Builds a comma-delimited text report of payroll liquidation rows whose cost center starts with a
 * requested prefix, taking its parameters by position from a request XML. Inicializar must run
 * first: it stores the XML, the request code and the two flags, and marks the request as in
 * process. Ejecutar then opens a connection, starts the file through HerramientasReportes, and
 * writes a header line produced by the database function LiqGruposConceptoEnc_FRCL. Unless that
 * header contains "ERROR", it also writes one line per detail row. On success the file is closed,
 * stored against the request and the request marked finished; any exception instead marks the
 * request as error with the exception text.
 */
using System;
using System.Text;
using System.Data;
using System.Xml;

namespace EvbeLio.Rpt.CL
{
    using BD = EVROLIN.HG.BD;
    using Proceso = EVROLIN.HG.Proceso;
    using Comun = EVROLIN.HG.Comun;

    public class LiquidacionCentroCosto : BD.BaseBD, Proceso.IArchivosPLanos
    {
        /// <summary>
        /// Report file writer shared by every step of Ejecutar; the calls go
        /// inicializarGeneracionArchivo, then EscribirLinea for each line, then
        /// TerminarGeneracionArchivo and InsertarArchivoPlano.
        /// </summary>
        Proceso.HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field rather than a local so the finally block in Ejecutar can still check and
        /// close it after an exception.
        /// </summary>
        IDbConnection cnBD;
        BD.PeticionBD bdPeticion;
        Comun.UtilHG funcion;

        // Variables Operador Reporte
        long CodPeticion;
        /// <summary>
        /// Set by Inicializar; when true, every line goes through ReemplazarCaracteresEspeciales
        /// before it is written.
        /// </summary>
        bool bCterEspeciales;
        /// <summary>
        /// Passed both when the file is started and when it is stored, so both calls see the same
        /// setting.
        /// </summary>
        bool bArchivoBase;

        /// <summary>
        /// Request XML saved by Inicializar; ResultadoParametro loads and parses it again on every
        /// call.
        /// </summary>
        string sParamXML = "";

        public LiquidacionCentroCosto(BD.Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new Proceso.HerramientasReportes(Motor);
            bdPeticion = new BD.PeticionBD(Motor);
            funcion = new Comun.UtilHG();
        }

        #region IArchivosPLanos Miembros

        /// <summary>
        /// Ignores its argument and runs the parameterless Ejecutar, so the report can also be
        /// started through a single-object signature.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            string sNomRpt, sCodRpt, sDelimitador;
            StringBuilder sb;
            IDbCommand cm;
            IDataReader dr;
            string sErr;
            // Detail row counter, used only to decide when to post progress to the request.
            int iRow = 0;

            sNomRpt = "LiquidacionCentroCosto";
            sCodRpt = "LiquidacionCentroCosto";
            sDelimitador = ",";
            sb = new StringBuilder();

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // Inicio Generacion del Archivo
                    prcHerramientas.inicializarGeneracionArchivo(sNomRpt, sCodRpt, bArchivoBase);

                    // Encabezado
                    using (cm = Motor.CrearCommand())
                    {
                        sErr = "";
                        // The titles are literals joined with the engine's concatenation operator
                        // from Motor.Sql.Concat, and Owner prefixes the function with the schema.
                        // No column of Empresa_TPP is used; the CodEmpresa = 1 filter decides how
                        // many header lines come out, one per matching row.
                        cm.CommandText =
                            // Titulos de los campos
                            " Select 'NumVinculacion,'" + Motor.Sql.Concat() + " 'CodEmpleado,'" + Motor.Sql.Concat() + "'Vinculacion,'" + Motor.Sql.Concat() + "'CargoEmpresa,'" + Motor.Sql.Concat() +
                            "'Grado,'" + Motor.Sql.Concat() + "'Basico,'" + Motor.Sql.Concat() + Motor.Sql.Owner() + "LiqGruposConceptoEnc_FRCL(" + Motor.CrearParam(cm, "Coleccion") +
                            "," + Motor.CrearParam(cm, "Caso") + ") Encabezado From Empresa_TPP where CodEmpresa = 1";
                        // Positions 4 and 5 of the request parameters feed Caso and Coleccion
                        // here, and again in the detail query.
                        Motor.ValorParam(cm, "Caso", ResultadoParametro(4));
                        Motor.ValorParam(cm, "Coleccion", ResultadoParametro(5)); // 000 Para BDs Oracle
                        cm.Connection = cnBD;
                        using (dr = cm.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // A header containing "ERROR" anywhere is still written, but sErr
                                // then makes the detail query be skipped.
                                if (dr["Encabezado"].ToString().IndexOf("ERROR") != -1)
                                {
                                    sErr = "ERROR";
                                }

                                // The same builder is reused for every line, so it is cleared
                                // before each one.
                                sb.Clear();
                                sb.Append(dr["Encabezado"]);

                                // Reemplaza los encodes
                                if (bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                // Escribe archivo
                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(sb, true, false, 0);
                            }
                        }
                    }

                    // With an error header, the file holds only that header and is still finished
                    // and stored below.
                    if (sErr != "ERROR")
                    {
                        // Detalle
                        using (cm = Motor.CrearCommand())
                        {
                            // Joins each liquidation base row to its vinculation detail,
                            // vinculation, employee and position. It keeps rows of the requested
                            // liquidation whose schema belongs to the requested schema group, and
                            // matches the cost center by prefix: the parameter joined with '%'
                            // makes "01" match both "01" and "0105". Totales comes from
                            // LiqGruposConcepto_FRCL per payroll and vinculation.
                            cm.CommandText =
                                // Columnas a mostrar
                                " Select vi.NumVinculacion, e.Empleado Empleado, vi.FechaIngresoEmpresa FechaIngreso, ce.CargoEmpresa, vd.Grado, vd.Basico," + Motor.Sql.Owner() + "LiqGruposConcepto_FRCL(lb.CodNomina,lb.NumVinculacion," +
                                Motor.CrearParam(cm, "Procedencias") + "," + Motor.CrearParam(cm, "Coleccion") + "," + Motor.CrearParam(cm, "Caso") + ") Totales, e.codempleado CodEmpleado " +

                                // Tablas y Relaciones padres
                                "From LiquidacionBase_TCL lb, VinculacionDet_TPP vd, Vinculacion_TPP vi, Empleado_viPP e, CargoEmpresa_TPP ce " +
                                "Where lb.CodNomina = " + Motor.CrearParam(cm, "Liquidacion") + " And vd.NumVinculacion = lb.NumVinculacion And vd.VinculacionDet = lb.VinculacionDet And vi.NumVinculacion = lb.NumVinculacion " +
                                "And e.CodEmpleado = vi.CodEmpleado And ce.CodCargoEmpresa = vd.CodCargoEmpresa " +
                                "And Exists (Select * From EsquemaGrupoDet_TCL eg Where eg.CodEsquema = vd.CodEsquema And eg.CodEsquemaGrupo = " + Motor.CrearParam(cm, "Esquemas") + ") " +
                                "And vd.CodCentroCosto like " + Motor.CrearParam(cm, "CentroCosto") + Motor.Sql.Concat() + "'%'";
                            // Request parameters by position: 0 cost center prefix, 1 schema
                            // group, 2 procedencias, 3 liquidation, 4 case, 5 collection.
                            Motor.ValorParam(cm, "CentroCosto", ResultadoParametro(0));
                            Motor.ValorParam(cm, "Esquemas", ResultadoParametro(1));
                            Motor.ValorParam(cm, "Procedencias", ResultadoParametro(2));
                            Motor.ValorParam(cm, "Liquidacion", ResultadoParametro(3));
                            Motor.ValorParam(cm, "Caso", ResultadoParametro(4));
                            Motor.ValorParam(cm, "Coleccion", ResultadoParametro(5)); // 000 Para BDs Oracle

                            cm.Connection = cnBD;
                            using (dr = cm.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    decimal iBasico = 0;
                                    iRow = iRow + 1;
                                    // Progress is posted on row 1 and then on every 500th row
                                    // (500, 1000, ...), so status writes stay few on large
                                    // results.
                                    if (iRow == 1 || iRow % 500 == 0)
                                        bdPeticion.CambiarEstado(CodPeticion, BD.enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iRow.ToString());

                                    // Read by ordinal, so column 5 of the select list must stay
                                    // vd.Basico.
                                    iBasico = dr.GetDecimal(5);
                                    sb.Clear();
                                    sb.Append(dr["NumVinculacion"]?.ToString() + sDelimitador);
                                    sb.Append(dr["CodEmpleado"]?.ToString() + sDelimitador);
                                    // Employee name and entry date share one field, separated by "
                                    // - " rather than by the delimiter.
                                    sb.Append(dr["Empleado"]);
                                    sb.Append(" - ");
                                    // The date goes through its string form and is written in the
                                    // current culture's short date format.
                                    sb.Append(DateTime.Parse(dr.GetValue(2).ToString()).ToShortDateString() + sDelimitador);
                                    sb.Append(dr["CargoEmpresa"]?.ToString() + sDelimitador);
                                    sb.Append(dr["Grado"]?.ToString() + sDelimitador);
                                    // Truncate drops the fraction without rounding: 1500.75 is
                                    // written as 1500.
                                    sb.Append(Math.Truncate(iBasico).ToString() + sDelimitador);
                                    // Totales is appended last with no delimiter after it, so its
                                    // text makes up the rest of the line.
                                    sb.Append(dr["Totales"]);

                                    // Reemplaza los encodes
                                    if (bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                    // Escribe archivo
                                    prcHerramientas.GenerarNodoGuia(dr);
                                    prcHerramientas.EscribirLinea(sb, true, false, 0);
                                }
                            }
                        }
                    }

                    // Reached only when no exception occurred, whether or not the detail was
                    // written.
                    prcHerramientas.TerminarGeneracionArchivo();
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                    bdPeticion.CambiarEstado(CodPeticion, BD.enumPeticionEstado.Terminado, "Archivo Terminado");
                } // usings 
            }
            catch (Exception ex)
            {
                Comun.UtilHG.EventoCatch(ex);

                // Excepciones
                bdPeticion.CambiarEstado(CodPeticion, BD.enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Cierra la conexión
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Must be called before Ejecutar. It sets the XML, request code and flags that Ejecutar
        /// and ResultadoParametro read, and replaces bdPeticion with a new instance before posting
        /// "Iniciando...".
        /// </summary>
        public void Inicializar(String ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // Actualizando el cambio de estado en la peticion
            bdPeticion = new BD.PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, BD.enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Returns the Valor of the Param at zero-based position iIndex under the first
        /// PeticionReporte's Params. When TipoDato is "F", the value is a DateTime parsed exactly
        /// as yyyy/MM/dd; otherwise it is the raw text. An index past the last Param gives a null
        /// node and the next line throws. Cod must parse as a decimal or the call throws.
        /// </summary>
        object ResultadoParametro(int iIndex)
        {
            decimal sCod;
            object ValorRes;
            string sTipoDato;

            XmlDocument DocXML = new XmlDocument();
            DocXML.LoadXml(sParamXML);

            XmlNode Ele = DocXML.GetElementsByTagName("PeticionReporte")[0];
            XmlNode EleNodo = Ele.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            sCod = decimal.Parse(EleNodo.SelectSingleNode("Cod").InnerText);
            sTipoDato = EleNodo.SelectSingleNode("TipoDato").InnerText.ToString();
            if (sTipoDato == "F")
                ValorRes = DateTime.ParseExact(EleNodo.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                ValorRes = EleNodo.SelectSingleNode("Valor").InnerText.ToString();

            return ValorRes;
        }
        #endregion

    }
}
