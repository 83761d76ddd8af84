/*
 * Builds a comma-separated report for one request: a header row of fixed column names plus the
 * aliases of the selected collections, then one row per employment link (vinculación) of a payroll
 * with its position, grade, truncated base salary and one truncated total per collection.
 * Inicializar stores the request XML, request code and output options and must run before
 * Ejecutar, since every query parameter is read from that XML by position. PrepararConsultas
 * builds three parameterized commands over two connections. Ejecutar opens them, streams rows to
 * HerramientasReportes, stores the file and records progress, completion or the error on the
 * request.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml;
using EVROLIN.HG.Comun;

namespace EvbeLio.Rpt.CL
{
    public class ArbolColeccionArchivo : BaseBD, IArchivosPLanos
    {
        HerramientasReportes prcHerramientas;
        private PeticionBD bdPeticion;
        UtilHG Funcion;
        /// <summary>
        /// Request XML given to Inicializar; ResultadoParametro reparses it on every call, so it
        /// must hold a PeticionReporte element with a Params list.
        /// </summary>
        private string sParamXML = "";
        private long CodPeticion;
        private bool bCterEspeciales;
        private bool bArchivoBase;
        private UtilRptBD Util;
        /// <summary>
        /// cnBD1 serves the titles and vinculación commands, while cnBD2 serves only the colección
        /// command, because that command runs once per vinculación row while the vinculación reader
        /// is still open on cnBD1.
        /// </summary>
        private IDbConnection cnBD1;
        private IDbConnection cnBD2;
        private IDbCommand dcTitulos;
        private IDbCommand dcVinculacion;
        private IDbCommand dcColeccion;
        /// <summary>
        /// Readers are assigned inside using blocks in Ejecutar, so each is closed when its loop
        /// ends.
        /// </summary>
        private IDataReader drTitulos;
        private IDataReader drVinculacion;
        private IDataReader drColeccion;

        public ArbolColeccionArchivo(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Ejecutar desde Ejecución Programada (Envase del Proceso)
        /// </summary>
        /// <param name="o"></param>
        public void Ejecutar(Object o)
        {
            PrepararConsultas();
            Ejecutar();
        }

        public void Ejecutar()
        {
            string sCodCampoSubGruplo = "ArbolColeccion";
            string sNombreArchivo = "ArbolColeccion";
            String sSeparador = ",";
            decimal dcValor;
            decimal iContador = 0;

            String sVinc, sGrado;

            try
            {
                // Output must be started with the subgroup code and file name before any line is
                // written.
                prcHerramientas.inicializarGeneracionArchivo(sCodCampoSubGruplo, sNombreArchivo, bArchivoBase);
                PrepararConsultas();
                cnBD1.Open();
                cnBD2.Open();
                StringBuilder sb = new StringBuilder();

                // These five fixed names match, in order, the five per-row values appended further
                // down.
                sb.Append("NumVinculacion" + sSeparador);
                sb.Append("Vinculacion" + sSeparador);
                sb.Append("CargoEmpresa" + sSeparador);
                sb.Append("Grado" + sSeparador);
                sb.Append("Basico" + sSeparador);
                //Enviar los Titulos
                this.Motor.ValorParam(this.dcTitulos, "Coleccion", this.ResultadoParametro(4).ToString());
                using (this.drTitulos = this.dcTitulos.ExecuteReader())
                {
                    // Only collections whose Tipo (column 1) is nonzero become columns; the
                    // colección query applies the same test to its column 3, and both order by
                    // ColeccionAlias, which keeps header and value columns aligned.
                    while (drTitulos.Read())
                    {
                        //Validar si la formula  para la colección enviar el titulo correspondiente 
                        if (drTitulos.GetDecimal(1) != 0)
                            sb.Append(drTitulos.GetValue(0) + sSeparador);
                    }
                    if (bCterEspeciales)
                        sb = this.prcHerramientas.ReemplazarCaracteresEspeciales(sb);
                    // Drops the trailing separator; the header always holds at least the five
                    // fixed names, so it is never empty here.
                    sb.Remove(sb.Length - 1, 1);
                    this.prcHerramientas.EscribirLinea(sb, true);
                }

                decimal dBasico = 0;
                //recorrer todos los conceptos para el link de liquidación
                this.Motor.ValorParam(this.dcVinculacion, "Liquidacion", this.ResultadoParametro(0));
                this.Motor.ValorParam(this.dcVinculacion, "Esquemas", this.ResultadoParametro(1));
                this.Motor.ValorParam(this.dcVinculacion, "CentroCosto", this.ResultadoParametro(3));
                using (this.drVinculacion = this.dcVinculacion.ExecuteReader())
                {
                    while (drVinculacion.Read())
                    {
                        iContador = iContador + 1;
                        // Reports progress on rows 1, 500, 1000 and so on, to avoid a status write
                        // per row.
                        if (iContador == 1 || (iContador % 500) == 0)
                            this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iContador.ToString());
                        // The builder is reused for each data row, so it must be cleared first.
                        sb.Clear();
                        //Obtener la vinculación o vinculación destino
                        if (drVinculacion.IsDBNull(5))
                        {
                            // Column 5 is Encargo: when it is null, the link's own position, grade
                            // and base (columns 2 to 4) are used, otherwise the encargo's (columns
                            // 5 to 7).
                            sVinc = drVinculacion.GetString(2);
                            sGrado = drVinculacion.GetString(3);
                            dBasico = drVinculacion.GetDecimal(4);
                        }
                        else
                        {
                            sVinc = drVinculacion.GetString(5);
                            sGrado = drVinculacion.GetString(6);
                            dBasico = drVinculacion.GetDecimal(7);
                        }
                        sb.Append(drVinculacion.GetValue(0) + sSeparador);  //NumVinculacion
                        sb.Append(drVinculacion.GetValue(1) + sSeparador);  //Vinculacion
                        sb.Append(sVinc + sSeparador);
                        sb.Append(sGrado + sSeparador);
                        // Truncation drops decimals toward zero, e.g. 2500000.75 becomes 2500000.
                        sb.Append(decimal.Truncate(dBasico) + sSeparador);

                        //recorrer todas las columnas del origen de datos
                        this.Motor.ValorParam(this.dcColeccion, "Liquidacion", this.ResultadoParametro(0));
                        // The current row's NumVinculacion limits the sums to this link.
                        this.Motor.ValorParam(this.dcColeccion, "Vinculacion", this.drVinculacion.GetValue(0));
                        this.Motor.ValorParam(this.dcColeccion, "Procedencias", this.ResultadoParametro(2));
                        this.Motor.ValorParam(this.dcColeccion, "Coleccion", this.ResultadoParametro(4));
                        using (this.drColeccion = this.dcColeccion.ExecuteReader())
                        {
                            while (this.drColeccion.Read())
                            {
                                //Validar si la formula  para la colección enviar el titulo correspondiente 
                                if (this.drColeccion.GetDecimal(3) != 0)
                                {
                                    // Suma already carries each child collection's Signo from the
                                    // SQL, and this multiplies by the parent's Signo (column 1).
                                    // Example: a child value of 1000 with child Signo -1 gives
                                    // Suma -1000; with parent Signo -1 the result is 1000, and
                                    // -12.7 would be written as -12.
                                    dcValor = this.drColeccion.GetDecimal(2) * this.drColeccion.GetDecimal(1);
                                    sb.Append(decimal.Truncate(dcValor) + sSeparador);
                                }
                            }
                        }

                        if (bCterEspeciales)
                            sb = this.prcHerramientas.ReemplazarCaracteresEspeciales(sb);
                        this.prcHerramientas.GenerarNodoGuia(drVinculacion);
                        // Each row holds at least the five fixed values, so this only trims the
                        // last separator.
                        sb.Remove(sb.Length - 1, 1);
                        this.prcHerramientas.EscribirLinea(sb, true);
                    }
                }
                // Reached only when no exception occurred: the file is closed, stored under the
                // request code as TXT, and the request is marked finished.
                prcHerramientas.TerminarGeneracionArchivo();
                prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");

            }
            catch (Exception exError)
            {
                //Generar mensaje de error 
                UtilHG.EventoCatch(exError);
                // Records the full exception text on the request; the finally block still closes
                // and disposes the connections.
                this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Error, exError.ToString());
            }
            finally
            {
                // Only open connections are closed, then connections and commands are disposed.
                if (this.cnBD1.State == System.Data.ConnectionState.Open)
                    this.cnBD1.Close();
                if (this.cnBD2.State == System.Data.ConnectionState.Open)
                    this.cnBD2.Close();
                this.cnBD1.Dispose();
                this.cnBD2.Dispose();
                this.dcTitulos.Dispose();
                this.dcVinculacion.Dispose();
                this.dcColeccion.Dispose();
            }
        }

        public void PrepararConsultas()
        {
            //Primera Consulta que trae los titulos
            cnBD1 = Motor.CrearConnection();
            // Titles and vinculación share cnBD1; the titles reader is closed before the
            // vinculación command runs.
            dcTitulos = Motor.CrearCommand(this.cnBD1);
            // The vinculación query joins base liquidation rows to their detail, position and link
            // records, filters by nómina code, by centro de costo pattern and by membership of the
            // detail's esquema in the requested esquema group, and orders by NumVinculacion.
            dcVinculacion = Motor.CrearCommand(cnBD1);

            cnBD2 = Motor.CrearConnection();
            // For each collection p matching the Coleccion pattern, the colección query sums this
            // link's liquidation values for the nómina and procedencia group over the concepts of
            // each collection h whose code is LIKE p's code followed by '%' (joined with
            // Util.Concatena), each value times h.Signo. The left joins keep collections with no
            // values, giving a sum of 0 instead of dropping the column.
            dcColeccion = Motor.CrearCommand(cnBD2);

            // LIKE on the parameter lets a pattern select several collections.
            this.dcTitulos.CommandText = "SELECT p.ColeccionAlias, p.Tipo FROM Coleccion_TH p WHERE p.CodColeccion LIKE " + Motor.CrearParam(dcTitulos, "Coleccion") + " ORDER BY p.ColeccionAlias";

            //Consulta que trae los links de la liquidación
            this.dcVinculacion.CommandText = "SELECT v.NumVinculacion, v.Vinculacion, vc.CargoEmpresa, vc.Grado, vc.Basico, vc.Encargo, vc.GradoEncargo, vc.BasicoEncargo FROM LiquidacionBase_TCL lb, VinculacionDet_TPP vd, VinculacionCargoEmpresa_VIPP vc, Vinculacion_VIPP v " +
                "WHERE vd.NumVinculacion = lb.NumVinculacion AND vd.VinculacionDet = lb.VinculacionDet " +
                "AND vc.NumVinculacion = vd.NumVinculacion AND vc.VinculacionDet = vd.VinculacionDet " +
                "AND v.NumVinculacion = vc.NumVinculacion " +
                "AND lb.CodNomina = " + Motor.CrearParam(dcVinculacion, "Liquidacion") +
                " AND vd.CodCentroCosto LIKE " + Motor.CrearParam(dcVinculacion, "CentroCosto") +
                " AND EXISTS (  SELECT 'X' FROM EsquemaGrupoDet_TCL e  WHERE  e.CodEsquema = vd.CodEsquema" +
                "  AND e.CodEsquemaGrupo = " + Motor.CrearParam(dcVinculacion, "Esquemas") + " ) " +
                "ORDER BY v.NumVinculacion";

            //Consulta de las columnas
            this.dcColeccion.CommandText = "SELECT p.ColeccionAlias, p.Signo, SUM(CASE WHEN l.Valor IS NULL THEN 0 ELSE l.Valor * h.Signo END) Suma, p.Tipo FROM Coleccion_TH p, Coleccion_TH h LEFT JOIN (" +
            "  ColeccionConcepto_TCL cc LEFT JOIN " +
            "   Liquidacion_TCL l " +
            "   ON l.CodConcepto = cc.CodConcepto " +
            "   AND l.ClaseConcepto = cc.ClaseConcepto " +
            "   AND l.CodNomina = " + Motor.CrearParam(dcColeccion, "Liquidacion") +
            "   AND l.NumVinculacion = " + Motor.CrearParam(dcColeccion, "Vinculacion") +
            "   AND EXISTS (" +
            "\t  SELECT 'X' FROM GrupoProcedenciaDet_TCL p" +
            "\t  WHERE p.CodProcedencia = l.CodProcedencia" +
            "\t  AND p.CodGrupoProcedencia = " + Motor.CrearParam(dcColeccion, "Procedencias") +
            "\t  )" +
            "   ) " +
            "  ON cc.CodColeccion = h.CodColeccion " +
            "WHERE h.CodColeccion LIKE p.CodColeccion " + Util.Concatena + " '%' " +
            "AND p.CodColeccion LIKE " + Motor.CrearParam(dcColeccion, "Coleccion") +
            " GROUP BY p.ColeccionAlias, p.Signo, p.Tipo ORDER BY p.ColeccionAlias";
        }

        /// <summary>
        /// Inicializar es llamado desde el proceso Genérico de generación de reportes
        /// </summary>
        /// <param name="ParamXML"></param>
        /// <param name="pCodPeticion"></param>
        /// <param name="CterEspeciales"></param>
        /// <param name="ArchivoBase"></param>
        public void Inicializar(string ParamXML, Int64 pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            // These values are kept for Ejecutar: the XML for query parameters, the request code
            // for status updates and file storage, and the two output options.
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;


            bdPeticion = new PeticionBD(Motor);
            // Marks the request as in process before any generation starts.
            this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Reparses sParamXML and returns the zero-based iIndex-th Param under
        /// PeticionReporte/Params. Its Valor comes back as a DateTime parsed with the yyyy/MM/dd
        /// format when TipoDato is "F", otherwise as a string. Ejecutar reads indices 0 to 4 as
        /// nómina, esquema group, procedencia group, centro de costo and colección.
        /// </summary>
        private Object ResultadoParametro(int iIndex)
        {
            decimal Cod;
            Object dato;
            String sTipo;
            XmlDocument Doc = new XmlDocument();
            Doc.LoadXml(sParamXML);
            XmlNode nodoPeticion = Doc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode nodoParam = nodoPeticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod must parse as a decimal, or decimal.Parse throws before the value is read.
            Cod = decimal.Parse(nodoParam.SelectSingleNode("Cod").InnerText);
            sTipo = nodoParam.SelectSingleNode("TipoDato").InnerText.ToString();
            if (sTipo == "F")  //Fecha
                dato = DateTime.ParseExact(nodoParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else  //Caracter
                dato = nodoParam.SelectSingleNode("Valor").InnerText.ToString();
            return (dato);
        }
    }
}
