/*
 * Reads pension documents and related data for the document screens, the export request, the
 * assignment screen, due-date notices and payroll-payment notices. Most methods open their own
 * BDContextoPension on Motor and add each optional filter only when its value is set. They load
 * the rows with ToList inside the context's using block and then map them to model types in
 * memory. CargarDocumentoLista and SeleccionarDocumentoDetalle both build their results through
 * ArmarDocumento. CargarDocumentoListaExportar only returns SQL text, and
 * ObtenerDatosNotificacionPagoNomina goes through Motor's ADO.NET helpers with parameters instead
 * of the context.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Pieza de PensionDocumentoBD con las lecturas que PensionDocumentoPrc llama y ninguna otra
    /// pieza trae. Cada vinculación tiene a lo sumo un documento vigente por tipo (Actualizar
    /// reescribe la fila y guarda la anterior en PENSIONDOCUMENTO_H_TPP); si hubiera más, se toma
    /// el de código mayor.
    /// </summary>
    public partial class PensionDocumentoBD : BaseBD
    {
        /// <summary>
        /// Una fila por vinculación de pensionado. esPensionado: solo las que tienen documentos
        /// asignados al usuario conectado.
        /// </summary>
        public List<PensionDocumentosFiltroItem_M> CargarFiltro(PensionDocumentosFiltro_M modeloFiltro, bool esPensionado)
        {
            // The context is disposed when this block ends, so the query has to be loaded (the
            // ToList calls) inside it; a deferred query returned from here could not run
            // afterwards.
            using (var contexto = new BDContextoPension(Motor))
            {
                // An inner join, so a pensionado with no row in Empleado_MVPP is left out of the
                // filter results.
                var query = from p in contexto.Pensionado_MPP
                            join e in contexto.Empleado_MVPP on p.CODEMPLEADO equals e.CODEMPLEADO
                            select new { p, e };
                // Each condition is added only when its nullable value is set, so an empty filter
                // returns every pensionado that has an employee row.
                if (modeloFiltro.CodEmpleado.HasValue)
                    query = query.Where(x => x.p.CODEMPLEADO == modeloFiltro.CodEmpleado.Value);
                if (modeloFiltro.CodPensionadoTipo.HasValue)
                    query = query.Where(x => x.p.CODPENSIONADOTIPO == modeloFiltro.CodPensionadoTipo.Value);
                if (modeloFiltro.CodPensionTipo.HasValue)
                    query = query.Where(x => x.p.CODPENSIONTIPO == modeloFiltro.CodPensionTipo.Value);
                // The document-type and state conditions are existence tests, not joins, so a
                // vinculación with several matching documents still gives one row. The two tests
                // are independent: the type and the state may be met by different documents of the
                // same vinculación.
                if (modeloFiltro.CodTipoDocumento.HasValue)
                    query = query.Where(x => contexto.PensionDocumento_MPP.Any(d => d.NUMVINCULACION == x.p.NUMVINCULACION && d.CODPENSIONTIPODOCUMENTO == modeloFiltro.CodTipoDocumento.Value));
                if (modeloFiltro.CodEstado.HasValue)
                    query = query.Where(x => contexto.PensionDocumento_MPP.Any(d => d.NUMVINCULACION == x.p.NUMVINCULACION && d.CODPENSIONDOCUMENTOESTADO == modeloFiltro.CodEstado.Value));
                if (esPensionado)
                {
                    // The user is read into a local here, and the lambda uses that value.
                    string usuario = Motor.Certificado.Usuario;
                    query = query.Where(x => contexto.PensionDocumento_MPP.Any(d => d.NUMVINCULACION == x.p.NUMVINCULACION && d.USUARIOASIGNADO == usuario));
                }

                // The anonymous projection, including the per-vinculación count of documents in
                // state code 1, runs in the query. The mapping to PensionDocumentosFiltroItem_M
                // happens only after the first ToList, in memory.
                return query.Select(x => new
                {
                    x.p.NUMVINCULACION,
                    x.p.CODEMPLEADO,
                    x.e.NUMDOCUMENTO,
                    x.e.EMPLEADO,
                    x.p.CODPENSIONADOTIPO,
                    x.p.CODPENSIONTIPO,
                    Pendientes = contexto.PensionDocumento_MPP.Count(d => d.NUMVINCULACION == x.p.NUMVINCULACION && d.CODPENSIONDOCUMENTOESTADO == 1)
                }).ToList().Select(x => new PensionDocumentosFiltroItem_M
                {
                    NumVinculacion = x.NUMVINCULACION,
                    CodEmpleado = x.CODEMPLEADO,
                    NumDocumento = x.NUMDOCUMENTO,
                    Empleado = x.EMPLEADO,
                    CodPensionadoTipo = x.CODPENSIONADOTIPO,
                    CodPensionTipo = x.CODPENSIONTIPO,
                    DocumentosPendientes = x.Pendientes
                }).ToList();
            }
        }

        /// <summary>
        /// Un elemento por tipo de la lista, en su orden, con el documento vigente si existe.
        /// </summary>
        public List<PensionDocumento_M> CargarDocumentoLista(decimal numVinculacion, List<decimal> listaTipoDoc)
        {
            using (var contexto = new BDContextoPension(Motor))
            {
                // One query loads every document of the vinculación for the listed types. The
                // state table is loaded whole so that ArmarDocumento can look up each state in
                // memory, with no query per item.
                var documentos = contexto.PensionDocumento_MPP.Where(x => x.NUMVINCULACION == numVinculacion && listaTipoDoc.Contains(x.CODPENSIONTIPODOCUMENTO)).ToList();
                var estados = contexto.PensionDocumentoEstado_MPP.ToList();
                // The output follows listaTipoDoc in order and length, with one item per entry
                // even without a document, and a repeated type gives a repeated item. Example:
                // list [3, 5], with type-5 documents coded 10 and 12, gives [type 3 with Existe
                // false, type 5 with document 12].
                return listaTipoDoc.Select(tipo => ArmarDocumento(numVinculacion, tipo,
                    documentos.Where(x => x.CODPENSIONTIPODOCUMENTO == tipo).OrderByDescending(x => x.CODPENSIONDOCUMENTO).FirstOrDefault(), estados)).ToList();
            }
        }

        /// <summary>
        /// El documento pedido por código (codPensionDoc mayor que 0) o, si no, el vigente del
        /// tipo para la vinculación. Nunca null: Existe dice si hay documento.
        /// </summary>
        public PensionDocumento_M SeleccionarDocumentoDetalle(decimal numVinculacion, decimal codTipoDocumento, decimal codPensionDoc)
        {
            using (var contexto = new BDContextoPension(Motor))
            {
                var query = contexto.PensionDocumento_MPP.Where(x => x.NUMVINCULACION == numVinculacion && x.CODPENSIONTIPODOCUMENTO == codTipoDocumento);
                // A code of zero or less skips this condition. A code that belongs to another
                // vinculación or type leaves the query empty, so Existe comes back false.
                if (codPensionDoc > 0)
                    query = query.Where(x => x.CODPENSIONDOCUMENTO == codPensionDoc);
                // Without a code, the document with the largest code is taken, as the class
                // summary says.
                var documento = query.OrderByDescending(x => x.CODPENSIONDOCUMENTO).FirstOrDefault();
                return ArmarDocumento(numVinculacion, codTipoDocumento, documento, contexto.PensionDocumentoEstado_MPP.ToList());
            }
        }

        /// <summary>
        /// NumVinculacion and CodTipoDocumento come from the arguments, so they are filled even
        /// when documento is null. The state stays null when there is no document or no state row
        /// with its code.
        /// </summary>
        private static PensionDocumento_M ArmarDocumento(decimal numVinculacion, decimal codTipoDocumento, PensionDocumento_MPP documento, List<PensionDocumentoEstado_MPP> estados)
        {
            return new PensionDocumento_M
            {
                NumVinculacion = numVinculacion,
                CodTipoDocumento = codTipoDocumento,
                Existe = documento != null,
                PensionDocumento = documento,
                PensionDocumentoEstado = documento == null ? null : estados.FirstOrDefault(e => e.CODPENSIONDOCUMENTOESTADO == documento.CODPENSIONDOCUMENTOESTADO)
            };
        }

        /// <summary>
        /// Consulta SQL de los documentos que cumplen el filtro, para la petición de exportación
        /// (HGBaseController.Exportar la ejecuta después, así que los valores, todos códigos
        /// numéricos, van en el texto).
        /// </summary>
        public string CargarDocumentoListaExportar(PensionDocumentosFiltro_M modeloFiltro, List<decimal> listaTipoDoc)
        {
            // The invariant culture keeps the decimal point a dot whatever the server culture, so
            // 2.5 is written as "2.5" and not "2,5", which would break the IN list.
            Func<decimal, string> numero = x => x.ToString(CultureInfo.InvariantCulture);
            // The type restriction comes only from listaTipoDoc, joined into the IN list with the
            // same formatter.
            string sql = "SELECT PD.CODPENSIONDOCUMENTO, PD.NUMVINCULACION, P.CODEMPLEADO, PD.CODPENSIONTIPODOCUMENTO, PD.CODPENSIONDOCUMENTOESTADO, "
                       + "PD.FECHAULTIMACARGA, PD.FECHAPROXIMAACTUALIZACION, PD.USUARIOASIGNADO "
                       + "FROM PENSIONDOCUMENTO_TPP PD INNER JOIN PENSIONADO_TPP P ON P.NUMVINCULACION = PD.NUMVINCULACION "
                       + "WHERE PD.CODPENSIONTIPODOCUMENTO IN (" + string.Join(",", listaTipoDoc.Select(numero)) + ")";
            // Each set filter appends " AND ..." to the WHERE clause, so their order does not
            // matter. Example: CodEmpleado 1234 adds " AND P.CODEMPLEADO = 1234".
            if (modeloFiltro.CodEmpleado.HasValue)
                sql += " AND P.CODEMPLEADO = " + numero(modeloFiltro.CodEmpleado.Value);
            if (modeloFiltro.CodPensionadoTipo.HasValue)
                sql += " AND P.CODPENSIONADOTIPO = " + numero(modeloFiltro.CodPensionadoTipo.Value);
            if (modeloFiltro.CodPensionTipo.HasValue)
                sql += " AND P.CODPENSIONTIPO = " + numero(modeloFiltro.CodPensionTipo.Value);
            if (modeloFiltro.CodEstado.HasValue)
                sql += " AND PD.CODPENSIONDOCUMENTOESTADO = " + numero(modeloFiltro.CodEstado.Value);
            // Only the text is returned; no connection is opened here.
            return sql;
        }

        /// <summary>
        /// Documentos en los estados indicados para repartir entre gestores.
        /// </summary>
        public List<FiltroRepartoPensionDocumentosItem> CargarFiltroReparto(FiltroRepartoPensionDocumentosViewModel filtro, List<decimal> estadosPermitidos)
        {
            using (var contexto = new BDContextoPension(Motor))
            {
                // Inner joins through Vinculacion_MPP and Empleado_MVPP drop documents whose
                // vinculación or employee row is missing. An empty estadosPermitidos matches
                // nothing.
                var query = from d in contexto.PensionDocumento_MPP
                            join v in contexto.Vinculacion_MPP on d.NUMVINCULACION equals v.NUMVINCULACION
                            join e in contexto.Empleado_MVPP on v.CODEMPLEADO equals e.CODEMPLEADO
                            where estadosPermitidos.Contains(d.CODPENSIONDOCUMENTOESTADO)
                            select new { d, e.CODEMPLEADO, e.EMPLEADO };
                if (filtro.CodEmpleado.HasValue)
                    query = query.Where(x => x.CODEMPLEADO == filtro.CodEmpleado.Value);
                if (filtro.CodTipoDocumento.HasValue)
                    query = query.Where(x => x.d.CODPENSIONTIPODOCUMENTO == filtro.CodTipoDocumento.Value);
                // A blank UsuarioAsignado turns this condition off. Otherwise the match is exact,
                // so this filter cannot find documents without an assigned user.
                if (!string.IsNullOrWhiteSpace(filtro.UsuarioAsignado))
                    query = query.Where(x => x.d.USUARIOASIGNADO == filtro.UsuarioAsignado);
                return query.ToList().Select(x => new FiltroRepartoPensionDocumentosItem
                {
                    CodPensionDocumento = x.d.CODPENSIONDOCUMENTO,
                    CodPensionTipoDocumento = x.d.CODPENSIONTIPODOCUMENTO,
                    NumVinculacion = x.d.NUMVINCULACION,
                    CodEmpleado = x.CODEMPLEADO,
                    Empleado = x.EMPLEADO,
                    CodPensionDocumentoEstado = x.d.CODPENSIONDOCUMENTOESTADO,
                    UsuarioAsignado = x.d.USUARIOASIGNADO,
                    FechaUltimaCarga = x.d.FECHAULTIMACARGA
                }).ToList();
            }
        }

        /// <summary>
        /// Documentos de pensionados no retirados cuya próxima actualización vence dentro de
        /// diasAviso días o ya venció, con los correos del pensionado.
        /// </summary>
        public List<PensionDocumentoVencido_M> CargarPensionDocumentoVencidoLista(int diasAviso)
        {
            // The limit is midnight of today plus diasAviso. With diasAviso 5, a date on the fifth
            // day carrying a time after midnight falls outside it. Past dates are always included,
            // and a negative value moves the limit into the past.
            DateTime fechaLimite = DateTime.Today.AddDays(diasAviso);
            using (var contexto = new BDContextoPension(Motor))
            {
                // One row per document, so a pensionado with several due documents appears several
                // times. Only vinculaciones with no RETIROFECHA count, and the emails come from
                // Empleado_MPP.
                return (from d in contexto.PensionDocumento_MPP
                        join v in contexto.Vinculacion_MPP on d.NUMVINCULACION equals v.NUMVINCULACION
                        join e in contexto.Empleado_MPP on v.CODEMPLEADO equals e.CODEMPLEADO
                        where d.FECHAPROXIMAACTUALIZACION != null && d.FECHAPROXIMAACTUALIZACION <= fechaLimite
                           && v.RETIROFECHA == null
                        select new { d, e.EMAIL, e.EMAILPERSONAL }).ToList()
                        .Select(x => new PensionDocumentoVencido_M
                        {
                            PensionDocumento = x.d,
                            Email = x.EMAIL,
                            EmailPersonal = x.EMAILPERSONAL
                        }).ToList();
            }
        }

        /// <summary>
        /// Vinculación del empleado conectado y la nómina de la serie indicada que más reciente le
        /// liquidó: la serie es el comienzo del código de nómina sin guiones (supuesto: ningún
        /// archivo nombra la tabla de series). Sin liquidación, CodNomina queda vacío.
        /// </summary>
        public DatosNotificacionPagoNomina ObtenerDatosNotificacionPagoNomina(string serieNominaActual)
        {
            // When no row is found, NumVinculacion keeps its default value and only CodNomina is
            // set.
            DatosNotificacionPagoNomina datos = new DatosNotificacionPagoNomina();
            DataSet dsDatos = new DataSet();
            using (IDbConnection cnConexion = Motor.CrearConnection())
            {
                using (IDbCommand dcComando = Motor.CrearCommand(cnConexion))
                {
                    // For each vinculación of the connected employee, this takes the largest
                    // CODNOMINA whose form without dashes starts with the series. Example: series
                    // "AB" matches "AB-01" and "AB-02", and MAX gives "AB-02". The user name is
                    // parsed as a decimal employee code, so a non-numeric user throws
                    // FormatException before the query runs. Both values go in as parameters made
                    // by CrearParam, whose returned text is spliced into the SQL.
                    dcComando.CommandText = "SELECT L.NUMVINCULACION, MAX(L.CODNOMINA) CODNOMINA FROM LIQUIDACION_TCL L "
                                          + "INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION = L.NUMVINCULACION "
                                          + "WHERE V.CODEMPLEADO = " + Motor.CrearParam(dcComando, "CodEmpleado", decimal.Parse(Motor.Certificado.Usuario))
                                          + " AND REPLACE(L.CODNOMINA, '-', '') LIKE " + Motor.CrearParam(dcComando, "Serie", serieNominaActual + "%")
                                          + " GROUP BY L.NUMVINCULACION";
                    // The using blocks dispose the command and the connection even if CargarDatos
                    // throws before Close runs.
                    cnConexion.Open();
                    IDbDataAdapter daDatos = Motor.CrearDataAdapter(dcComando);
                    Motor.CargarDatos(dsDatos, daDatos, "Nomina");
                    cnConexion.Close();
                }
            }
            DataTable dt = dsDatos.Tables["Nomina"];
            // Only the first row is used. The query has no ORDER BY, so when several vinculaciones
            // match, which one is first is not fixed.
            if (dt != null && dt.Rows.Count > 0)
            {
                datos.NumVinculacion = Convert.ToDecimal(dt.Rows[0]["NUMVINCULACION"]);
                datos.CodNomina = dt.Rows[0]["CODNOMINA"].ToString();
            }
            else
                datos.CodNomina = string.Empty;
            return datos;
        }
    }
}
