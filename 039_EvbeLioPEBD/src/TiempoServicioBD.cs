/*
 * Reads and writes a benefit's service-time record and its linked employment periods, and loads
 * the employment and history data used to compute them. One dataset holds several named tables,
 * each filled by its own method and read through a matching property. All reads share one select
 * command and adapter, so every method clears the parameters and replaces the command text before
 * loading. Insertar and Actualizar write the header row and then the link rows, then reload the
 * header through Seleccionar and log it to the audit trail with the links appended as text.
 * Actualizar also captures the prior state before writing, so its audit entry holds both the old
 * and new images.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using LinqKit;
using EvbeLio.PP.Modelo;
using VinculacionSeleccionada = FendaNo.Modelo.PE.TO.VinculacionSeleccionada_TO;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// Data-access class built on BaseBD; every query and audit call goes through the inherited
    /// Motor.
    /// </summary>
    public class TiempoServicioBD: BaseBD
    {
        /// <summary>
        /// Holds the named tables TiempoServicio_TPE, TiempoServicioVinculacion_TPE, Vinculaciones
        /// and FechasVinculacionDet, which the DataSource properties read; each table's contents
        /// come from whichever method last loaded it.
        /// </summary>
        TiempoServicioDs dsTiempoServicio;
        
        /// <summary>
        /// One connection shared by the four commands created in the constructor.
        /// </summary>
        private IDbConnection cnBD;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcSel;
        private IDbCommand dcDel;
        /// <summary>
        /// Built over dcSel, so each CargarDatos call through it runs whatever text and parameters
        /// dcSel holds at that moment.
        /// </summary>
        private IDbDataAdapter daDatos;

        /// <summary>
        /// Constructor
        /// </summary>
        public TiempoServicioBD(Motor motor): base(motor)
        {
            dsTiempoServicio = new TiempoServicioDs();

            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            // The adapter is bound to dcSel itself, so changing dcSel's text later changes what
            // the adapter loads.
            daDatos = Motor.CrearDataAdapter(dcSel);
        }

        /// <summary>
        /// Loads the service-time header of one benefit into DataSource. Insertar and Actualizar
        /// call it with the default false, so the reloads they make for auditing are not logged as
        /// separate selects.
        /// </summary>
        public void Seleccionar(decimal codPrestacionEconomica, bool aplicaAuditoria = false)
        {
            // The permission check comes before the command is built and sent.
            Motor.Seguridad.Permiso("TiempoServicio", "S");

            dcSel.Parameters.Clear();
            // CrearParam adds the parameter to dcSel and the value it returns is spliced into the
            // text as the placeholder; the earlier Clear leaves this as the only parameter.
            dcSel.CommandText = "SELECT codprestacioneconomica, fechacorte, fechaini, fechafin, tiempototal, tiempoausencias, tiemposervicio, totalsemanas, ajustedias, observaciones " +
                                "FROM TiempoServicio_TPE " +
                                "WHERE codprestacioneconomica = " + Motor.CrearParam(dcSel, "CodPrestacionEconomica", codPrestacionEconomica);
            Motor.CargarDatos(dsTiempoServicio, daDatos, "TiempoServicio_TPE");


            if (aplicaAuditoria)
            {
                // Serializes the table just loaded, so the audit entry shows exactly the rows
                // returned.
                string json = Motor.Auditoria.SerializarJson(DataSource);
                Motor.Auditoria.Pista("PE", "TiempoServicio", "S", json);
            }

        }

        /// <summary>
        /// Returns only the link numbers stored for the benefit, and also leaves the loaded rows in
        /// DataSourceTiempoServicioVinculacion as a side effect.
        /// </summary>
        public List<decimal> ObtenerListaVinculaciones(decimal codPrestacionEconomica)
        {
            List<decimal> storeVinculacion = new List<decimal>();
            dcSel.Parameters.Clear();
            dcSel.CommandText = "SELECT codprestacioneconomica, numvinculacion " +
                                "FROM TiempoServicioVinculacion_TPE " +
                                "WHERE codprestacioneconomica = " + Motor.CrearParam(dcSel, "CodPrestacionEconomica", codPrestacionEconomica);
            Motor.CargarDatos(dsTiempoServicio, daDatos, "TiempoServicioVinculacion_TPE");

            // With no rows, the empty list created above is returned unchanged.
            if (DataSourceTiempoServicioVinculacion.Rows.Count > 0)
                storeVinculacion = DataSourceTiempoServicioVinculacion.AsEnumerable().Select(item => Convert.ToDecimal(item["NumVinculacion"])).ToList();
            return storeVinculacion;
        }

        /// <summary>
        /// Loads into a local DataTable rather than the shared dataset, so no DataSource table
        /// changes. The five mandatory columns are cast directly, and a database null in any of
        /// them throws InvalidCastException; the four appointment and possession columns go through
        /// ObtenerValor and become null instead.
        /// </summary>
        public List<VinculacionSeleccionada> ObtenerVinculacionesGuardadas(decimal codPrestacionEconomica)
        {
            List<VinculacionSeleccionada> vinculaciones = new List<VinculacionSeleccionada>();

            DataTable dtVinculaciones = new DataTable();
            dcSel.Parameters.Clear();
            dcSel.CommandText = "SELECT codprestacioneconomica, numvinculacion, origen, fechaini, fechafin, codentidad, nombramientofecha, nombramientonumero, posesionfecha, posesionnumero " +
                                "FROM TiempoServicioVinculacion_TPE " +
                                "WHERE codprestacioneconomica = " + Motor.CrearParam(dcSel, "CodPrestacionEconomica", codPrestacionEconomica);
            Motor.CargarDatos(dtVinculaciones, dcSel);

            if (dtVinculaciones.Rows.Count > 0)
            {
                // Builds one VinculacionSeleccionada per row, in the order the rows were returned.
                vinculaciones = (from DataRow x in dtVinculaciones.AsEnumerable()
                                 select new VinculacionSeleccionada
                                 {
                                     NumVinculacion = (decimal)x["numvinculacion"],
                                     Origen = (string)x["origen"],
                                     FechaIni = (DateTime)x["fechaini"],
                                     FechaFin = (DateTime)x["fechafin"],
                                     CodEntidad = (decimal)x["codentidad"],
                                     NombramientoFecha = ObtenerValor(x["nombramientofecha"], false, false, true),
                                     NombramientoNumero = ObtenerValor(x["nombramientonumero"], true, false, false),
                                     PosesionFecha = ObtenerValor(x["posesionfecha"], false, false, true),
                                     PosesionNumero = ObtenerValor(x["posesionnumero"], true, false, false)
                                 }).ToList();
            }

            return vinculaciones;

            // The flags are tested in order: text, then number, then date, and the first true one
            // decides the cast. A null or DBNull gives null, as does a non-null value when all
            // flags are false. For example, ObtenerValor(DBNull.Value, false, false, true) returns
            // null, and a DateTime with esFecha returns the boxed DateTime. A stored type that
            // differs from the flag makes the cast throw.
            object ObtenerValor(object valor, bool esCadena = false, bool esNumero = false, bool esFecha = false)
            {
                if (valor != null && valor != DBNull.Value)
                {
                    if (esCadena) return (string)valor;
                    else if (esNumero) return (decimal)valor;
                    else if (esFecha) return (DateTime)valor;
                }
                return null;
            }
        }
        /// <summary>
        /// Creates the header and then one link row per list item, and finally writes an "I" audit
        /// entry. fechaCorte, ajusteDias and observaciones are typed object, so callers can pass
        /// either a value or a database null.
        /// </summary>
        public void Insertar(decimal codPrestacionEconomica, object fechaCorte, DateTime fechaIni, DateTime fechaFin, decimal tiempoTotal, decimal tiempoAusencias, decimal tiempoServicio, decimal totalSemanas, object ajusteDias, object observaciones, List<VinculacionSeleccionada> vinculacionSeleccionadaLista)
        {
            //1. Insertar tiempo de servicio
            dcIns.Parameters.Clear();
            // Header insert, with every value bound as a parameter on dcIns.
            dcIns.CommandText = "INSERT INTO TiempoServicio_TPE (codprestacioneconomica, fechacorte, fechaini, fechafin, tiempototal, tiempoausencias, tiemposervicio, totalsemanas, ajustedias, observaciones) " +
                                "VALUES (" + Motor.CrearParam(dcIns, "CodPrestacionEconomica", codPrestacionEconomica) + ", " + 
                                        Motor.CrearParam(dcIns, "FechaCorte", fechaCorte) + ", " +
                                        Motor.CrearParam(dcIns, "FechaIni", fechaIni) + ", " +
                                        Motor.CrearParam(dcIns, "FechaFin", fechaFin) + ", " +
                                        Motor.CrearParam(dcIns, "TiempoTotal", tiempoTotal) + ", " +
                                        Motor.CrearParam(dcIns, "TiempoAusencias", tiempoAusencias) + ", " +
                                        Motor.CrearParam(dcIns, "TiempoServicio", tiempoServicio) + ", " +
                                        Motor.CrearParam(dcIns, "TotalSemanas", totalSemanas) + ", " +
                                        Motor.CrearParam(dcIns, "AjusteDias", ajusteDias) + ", " +
                                        Motor.CrearParam(dcIns, "Observaciones", observaciones) + ")";
            // The header is written before the links, and the link inserts repeat the same benefit
            // code.
            Motor.EjecutarNoQuery(dcIns);

            //2. Insertar Vinculaciones
            dcIns.Parameters.Clear();
            // The statement is built once. Only the benefit code gets a value now; the other
            // parameters are created empty, the dates typed DbType.Date, and they are filled for
            // each row in the loop.
            dcIns.CommandText = "INSERT INTO TiempoServicioVinculacion_TPE (codprestacioneconomica, numvinculacion, origen, fechaini, fechafin, codentidad, nombramientofecha, nombramientonumero, posesionfecha, posesionnumero) " +
                                "VALUES (" + Motor.CrearParam(dcIns, "CodPrestacionEconomica", codPrestacionEconomica) + ", " +
                                        Motor.CrearParam(dcIns, "NumVinculacion") + ", " +
                                        Motor.CrearParam(dcIns, "Origen") + ", " +
                                        Motor.CrearParam(dcIns, "FechaIni", DbType.Date) + ", " +
                                        Motor.CrearParam(dcIns, "FechaFin", DbType.Date) + ", " +
                                        Motor.CrearParam(dcIns, "CodEntidad") + ", " +
                                        Motor.CrearParam(dcIns, "NombramientoFecha", DbType.Date) + ", " +
                                        Motor.CrearParam(dcIns, "NombramientoNumero") + ", " +
                                        Motor.CrearParam(dcIns, "PosesionFecha", DbType.Date) + ", " +
                                        Motor.CrearParam(dcIns, "PosesionNumero") + ")";

            // Each item overwrites the same parameter values and runs the same command. An empty
            // list inserts no links, and a null list throws at the foreach.
            foreach (VinculacionSeleccionada reg in vinculacionSeleccionadaLista)
            {
                Motor.ValorParam(dcIns, "NumVinculacion", reg.NumVinculacion);
                Motor.ValorParam(dcIns, "Origen", reg.Origen);
                Motor.ValorParam(dcIns, "FechaIni", reg.FechaIni);
                Motor.ValorParam(dcIns, "FechaFin", reg.FechaFin);
                Motor.ValorParam(dcIns, "CodEntidad", reg.CodEntidad);
                Motor.ValorParam(dcIns, "NombramientoFecha", reg.NombramientoFecha);
                Motor.ValorParam(dcIns, "NombramientoNumero", reg.NombramientoNumero);
                Motor.ValorParam(dcIns, "PosesionFecha", reg.PosesionFecha);
                Motor.ValorParam(dcIns, "PosesionNumero", reg.PosesionNumero);
                Motor.EjecutarNoQuery(dcIns);
            }

            //3. Auditoria
            Seleccionar(codPrestacionEconomica);
            // Serializes the header as reloaded from the database, not the arguments passed in.
            string json = Motor.Auditoria.SerializarJson(DataSource);

            // Appends a Vinculaciones field by replacing "}]" in the JSON, so it lands inside the
            // last row object of the serialized array. Each link is written as
            // number|origen|fechaini|fechafin|codentidad, and links are joined by commas, e.g.
            // 3|V|…|…|12,7|H|…|…|5. DateTime.ToString uses the current culture.
            Motor.Auditoria.Pista("PE", "TiempoServicio", "I", json.Replace("}]", ",\"Vinculaciones\":\"" + string.Join(",", vinculacionSeleccionadaLista.Select(x => x.NumVinculacion.ToString() + "|" + x.Origen + "|" + x.FechaIni.ToString() + "|" + x.FechaFin.ToString() + "|" + x.CodEntidad.ToString())) + "\"}]"));
        }

        /// <summary>
        /// Overwrites the header, replaces the full set of links with the given list, and writes a
        /// "U" audit entry that carries the before image.
        /// </summary>
        public void Actualizar(decimal codPrestacionEconomica, object fechaCorte, DateTime fechaIni, DateTime fechaFin, decimal tiempoTotal, decimal tiempoAusencias, decimal tiempoServicio, decimal totalSemanas, object ajusteDias, object observaciones, List<VinculacionSeleccionada> vinculacionSeleccionadaLista)
        {
            //1. Guardar la versión anterior para auditoría
            Seleccionar(codPrestacionEconomica);
            // The before image must be taken before any write; moving it later would log the new
            // values as the old ones.
            string jsonAnt = Motor.Auditoria.SerializarJson(DataSource);
            // The prior links are read as numbers only, so the before image lists bare numbers
            // while the after image lists five fields per link.
            List<decimal> vinculacionActual = ObtenerListaVinculaciones(codPrestacionEconomica);
            // For stored links 3 and 7 this adds ,"Vinculaciones":"3,7" just before the closing
            // }].
            jsonAnt = jsonAnt.Replace("}]", ",\"Vinculaciones\":\"" + string.Join(",", vinculacionActual) + "\"}]");

            //2. Guardar datos en BD
            dcUpd.Parameters.Clear();
            // Updates the header by benefit code. If no row matches, zero rows change, and the
            // count is not checked here.
            dcUpd.CommandText = "UPDATE TiempoServicio_TPE " +
                                "SET fechacorte = " + Motor.CrearParam(dcUpd, "FechaCorte", fechaCorte) + ", " +
                                " fechaini = " + Motor.CrearParam(dcUpd, "FechaIni", fechaIni) + ", " +
                                " fechafin = " + Motor.CrearParam(dcUpd, "FechaFin", fechaFin) + ", " +
                                " tiempototal = " + Motor.CrearParam(dcUpd, "TiempoTotal", tiempoTotal) + ", " +
                                " tiempoausencias = " + Motor.CrearParam(dcUpd, "TiempoAusencias", tiempoAusencias) + ", " +
                                " tiemposervicio = " + Motor.CrearParam(dcUpd, "TiempoServicio", tiempoServicio) + ", " +
                                " totalsemanas = " + Motor.CrearParam(dcUpd, "TotalSemanas", totalSemanas) + ", " +
                                " ajustedias = " + Motor.CrearParam(dcUpd, "AjusteDias", ajusteDias) + ", " +
                                " observaciones = " + Motor.CrearParam(dcUpd, "Observaciones", observaciones) + " " +
                                " WHERE codprestacioneconomica = " + Motor.CrearParam(dcUpd, "CodPrestacionEconomica", codPrestacionEconomica);
            Motor.EjecutarNoQuery(dcUpd);

            //2.2 Eliminar vinculacion
            dcDel.Parameters.Clear();
            // Every stored link of the benefit is deleted and then the list is inserted again, a
            // full replacement. An empty list leaves the benefit with no links.
            dcDel.CommandText = "DELETE FROM TiempoServicioVinculacion_TPE " +
                                "WHERE codprestacioneconomica = " + Motor.CrearParam(dcDel, "CodPrestacionEconomica", codPrestacionEconomica);
            Motor.EjecutarNoQuery(dcDel);


            //2.3 Insertar Vinculaciones
            dcIns.Parameters.Clear();
            // Same insert statement as in Insertar, rebuilt on dcIns with fresh parameters.
            dcIns.CommandText = "INSERT INTO TiempoServicioVinculacion_TPE (codprestacioneconomica, numvinculacion, origen, fechaini, fechafin, codentidad, nombramientofecha, nombramientonumero, posesionfecha, posesionnumero) " +
                                "VALUES (" + Motor.CrearParam(dcIns, "CodPrestacionEconomica", codPrestacionEconomica) + ", " +
                                        Motor.CrearParam(dcIns, "NumVinculacion") + ", " +
                                        Motor.CrearParam(dcIns, "Origen") + ", " +
                                        Motor.CrearParam(dcIns, "FechaIni") + ", " +
                                        Motor.CrearParam(dcIns, "FechaFin") + ", " +
                                        Motor.CrearParam(dcIns, "CodEntidad") + ", " +
                                        Motor.CrearParam(dcIns, "NombramientoFecha") + ", " +
                                        Motor.CrearParam(dcIns, "NombramientoNumero") + ", " +
                                        Motor.CrearParam(dcIns, "PosesionFecha") + ", " +
                                        Motor.CrearParam(dcIns, "PosesionNumero") + ")";

            // One execution per list item, reusing the parameters bound above.
            foreach (VinculacionSeleccionada reg in vinculacionSeleccionadaLista)
            {
                Motor.ValorParam(dcIns, "NumVinculacion", reg.NumVinculacion);
                Motor.ValorParam(dcIns, "Origen", reg.Origen);
                Motor.ValorParam(dcIns, "FechaIni", reg.FechaIni);
                Motor.ValorParam(dcIns, "FechaFin", reg.FechaFin);
                Motor.ValorParam(dcIns, "CodEntidad", reg.CodEntidad);
                Motor.ValorParam(dcIns, "NombramientoFecha", reg.NombramientoFecha);
                Motor.ValorParam(dcIns, "NombramientoNumero", reg.NombramientoNumero);
                Motor.ValorParam(dcIns, "PosesionFecha", reg.PosesionFecha);
                Motor.ValorParam(dcIns, "PosesionNumero", reg.PosesionNumero);
                Motor.EjecutarNoQuery(dcIns);
            }

            //3. Auditoria
            Seleccionar(codPrestacionEconomica);
            // Reloads the header after the writes, so the after image reflects what the database
            // now holds.
            string json = Motor.Auditoria.SerializarJson(DataSource);
            // Same splicing as in Insertar; jsonAnt is passed as the previous state of the record.
            Motor.Auditoria.Pista("PE", "TiempoServicio", "U", json.Replace("}]", ",\"Vinculaciones\":\"" + string.Join(",", vinculacionSeleccionadaLista.Select(x => x.NumVinculacion.ToString() + "|" + x.Origen + "|" + x.FechaIni.ToString() + "|" + x.FechaFin.ToString() + "|" + x.CodEntidad.ToString())) + "\"}]"), jsonAnt);
        }

        /// <summary>
        /// Fills the Vinculaciones table from the union of current links (origin 'V') and
        /// historical benefits (origin 'H'). Historical rows get fixed values:
        /// codhistoricoprestacion as the link number, retiroconfirmado 'S', continuidad 'N' and
        /// state 2. campoFechaIngreso is a column name of Vinculacion_TPP spliced into the text as
        /// fechaingreso, so the caller chooses which date counts as the entry date.
        /// </summary>
        public void CargarVinculaciones(decimal codEmpleado, string campoFechaIngreso, bool soloVinculacionesConRetiro)
        {
            dcSel.Parameters.Clear();
            // UNION, unlike UNION ALL, drops rows that are identical across both sources.
            dcSel.CommandText = "SELECT v.numvinculacion, v.fechaingreso, v.fecharetiro, v.nombramientofecha, v.nombramientonumero, v.posesionfecha, v.posesionnumero, v.retiroconfirmado, v.continuidad, v.codvinculacionestado, v.origen " +
                                "FROM ( " +
                                        "SELECT codempleado, numvinculacion, " + campoFechaIngreso + " fechaingreso, retirofecha fecharetiro, nombramientofecha, nombramientonumero, posesionfecha, posesionnumero, retiroconfirmado, continuidad, codvinculacionestado, 'V' origen " +
                                        "FROM Vinculacion_TPP " +
                                        "UNION " +
                                        "SELECT codempleado, codhistoricoprestacion, fechaingreso, fecharetiro, nombramientofecha, nombramientonumero, posesionfecha, posesionnumero, 'S', 'N', 2, 'H' " +
                                        "FROM HistoricoPrestacion_TPE " +
                                ") v " +
                                "WHERE v.codempleado = " + Motor.CrearParam(dcSel, "CodEmpleado", codEmpleado);

            // Keeps only links with a recorded and confirmed retirement. Historical rows always
            // carry 'S', so for them only fecharetiro decides.
            if (soloVinculacionesConRetiro)
                dcSel.CommandText += " AND v.fecharetiro IS NOT NULL AND v.retiroconfirmado = 'S'";


            // The result is read through DataSourceVinculaciones.
            Motor.CargarDatos(dsTiempoServicio, daDatos, "Vinculaciones");
        }
        /// <summary>
        /// Reads the service-time method code set on the benefit type and converts it to decimal.
        /// </summary>
        public decimal ObtenerMetodoTiempoServicio(decimal codTipoPrestacion)
        {
            string cmdText = "SELECT codmetodotiemposervicio FROM TipoPrestacion_TPE WHERE codtipoprestacion = " + codTipoPrestacion;
            return Convert.ToDecimal(Motor.LeerEscalar(cmdText, 0));
        }
        /// <summary>
        /// Reads the employee's link number from the VinculacionDet_TPP row with tiporeg 2 and
        /// converts it to decimal.
        /// </summary>
        public decimal ObtenerVinculacionActiva(decimal codEmpleado)
        {
            string cmdText = "SELECT numvinculacion FROM VinculacionDet_TPP WHERE codempleado = " + codEmpleado + " AND tiporeg = 2";
            return Convert.ToDecimal(Motor.LeerEscalar(cmdText, -1m));
        }

        /// <summary>
        /// Loads the start and end dates of the detail rows with tiporeg 1 or 2 for one link into
        /// FechasVinculacionDet. situacionesLaborales is spliced verbatim into the IN list, e.g.
        /// "1, 4" gives IN (1, 4).
        /// </summary>
        public void CargarFechasVinculacionDet(decimal numVinculacion, string situacionesLaborales)
        {
            dcSel.Parameters.Clear();
            dcSel.CommandText = "SELECT fechaini, fechafin " +
                                "FROM VinculacionDet_TPP " +
                                "WHERE fechaini IS NOT NULL AND tiporeg IN (1, 2) " +
                                "AND numvinculacion = " + Motor.CrearParam(dcSel, "NumVinculacion", numVinculacion) + " " +
                                "AND codsituacionlaboral IN (" + situacionesLaborales + ")";
            Motor.CargarDatos(dsTiempoServicio, daDatos, "FechasVinculacionDet");
        }


        /// <summary>
        /// Dataset
        /// </summary>
        public DataTable DataSource
        {
            // Tables are found by name; the DataTableCollection indexer returns null for a name
            // the dataset does not contain.
            get { return dsTiempoServicio.Tables["TiempoServicio_TPE"]; }
        }
        public DataTable DataSourceVinculaciones
        {
            get { return dsTiempoServicio.Tables["Vinculaciones"]; }
        }
        public DataTable DataSourceTiempoServicioVinculacion
        {
            get { return dsTiempoServicio.Tables["TiempoServicioVinculacion_TPE"]; }
        }
        public DataTable DataSourceFechasVinculacionDet
        {
            get { return dsTiempoServicio.Tables["FechasVinculacionDet"]; }
        }


        /// <summary>
        /// Disposes the dataset, the connection and the commands only when disposing is true, but
        /// clears the fields in both cases before passing control to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                dsTiempoServicio.Dispose();

                cnBD.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcSel.Dispose();
                dcDel.Dispose();
            }

            dsTiempoServicio = null;
            cnBD = null;
            dcIns = null;
            dcUpd = null;
            dcSel = null;
            dcDel = null;

            base.Dispose(disposing);
        }
    }
}
