/*
 * Reads process-tracking data for novedad records through an FMContexto that is created in the
 * constructor and disposed with the instance. Some methods send raw SQL through Database.SqlQuery
 * and others use LINQ over the context's sets. CargarProcesoNovedadFiltro lists each novedad of a
 * referenced document with only its latest process row. The other methods read the steps of a
 * process, a novedad's full process history, a single process row, the action for a step and
 * state, and the process mapped to a novedad type, and check for an active AFILIADO_TFM row.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EvbeLio.PE.Modelo;
using EvbeLio.CL.Modelo;
using EvbeLio.SS.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.FM.BD.Contexto;
using System.Data.Entity;
using EvbeLio.FM.Modelo;
using System.Linq.Expressions;
using EVROLIN.HG.BD;
using ProcesoAccion_MFM = FendaNo.Modelo.Particular.FM.ProcesoAccion_MFM;
using ProcesoNovedad_MFM = FendaNo.Modelo.Particular.FM.ProcesoNovedad_MFM;

namespace EvbeLio.FM.BD
{
    public class ProcesoNovedadBD : BaseBD
    {
        FMContexto _contexto = null;

        public ProcesoNovedadBD(Motor MotorBD) : base (MotorBD) {
            _contexto = new FMContexto(Motor);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _contexto.Dispose();
            }
            _contexto = null;
            base.Dispose(disposing);
        }

        public List<ProcesoNovedad> CargarProcesoNovedadFiltro(decimal codTipoDocumento, string numeroDocumento, decimal? codTipoNovedad)
        {
            // The MAX subquery keeps, for each novedad, only the process row with the highest
            // CODPROCESONOVEDAD, so a novedad appears once with its latest step. The LEFT JOIN
            // keeps novedades with no parentesco and leaves PARENTESCO null. Placeholders {2} to
            // {6} receive 2, 1, 4, 3 and 3, so a row with CODTIPOAFILIADO 1, 2 or 4 passes and one
            // with 3 fails. NUEVOCODTIPOAFILIADO must be null or anything but 3.
            string queryString = string.Format(@"
            SELECT DISTINCT
            N.CODNOVEDAD
            , TN.TIPONOVEDAD
            , PS.PROCESOPASO
            , EN.ESTADONOVEDAD
            , N.FECHASOLICITUD           
            , PN.FECHA
            , N.NUMERODOCUMENTO
            ,PT.PARENTESCO
            ,NUEVONUMERODOCUMENTO
            ,CAMBIODOCUMENTO
            ,N.FECHARESPUESTA 
            FROM NOVEDAD_TFM N
            INNER JOIN PROCESONOVEDAD_TFM PN ON PN.CODNOVEDAD = N.CODNOVEDAD
            INNER JOIN TIPONOVEDAD_TFM TN ON TN.CODTIPONOVEDAD = N.CODTIPONOVEDAD
            INNER JOIN PROCESOPASO_TFM PS ON PS.CODPROCESOPASO = PN.CODPROCESOPASO
            INNER JOIN ESTADONOVEDAD_TFM EN ON EN.CODESTADONOVEDAD = N.CODESTADONOVEDAD
            LEFT JOIN PARENTESCO_TFM PT ON PT.CODPARENTESCO = N.CODPARENTESCO
            WHERE N.CODTIPODOCUMENTOREF = {0}
            AND N.NUMERODOCUMENTOREF = {1}
            AND PN.CODPROCESONOVEDAD = (SELECT MAX(PN2.CODPROCESONOVEDAD) FROM PROCESONOVEDAD_TFM PN2 WHERE PN2.CODNOVEDAD = N.CODNOVEDAD)
            AND EN.CODESTADONOVEDAD NOT IN (4)
            AND ((N.CODTIPOAFILIADO IN ({2},{3}) OR N.CODTIPOAFILIADO = {4}) AND CODTIPOAFILIADO <> {5})
            AND (N.NUEVOCODTIPOAFILIADO <> {6} OR NUEVOCODTIPOAFILIADO IS NULL)",
             codTipoDocumento, Motor.Sql.Cadena(numeroDocumento), Motor.Sql.Numero(2.ToString()), Motor.Sql.Numero(1.ToString()), Motor.Sql.Numero(4.ToString()), Motor.Sql.Numero(3.ToString()), Motor.Sql.Numero(3.ToString()));

            // The type filter is added only when a value is given, so null returns novedades of
            // every type.
            if (codTipoNovedad != null)
                queryString += string.Format(
                 @"
                AND TN.CODTIPONOVEDAD = {0}", codTipoNovedad.Value);

            // ORDER BY is appended after the optional filter so that it stays the last clause, and
            // it lists the newest FECHA first.
            queryString += @"
                        ORDER BY FECHA DESC";
            return _contexto.Database.SqlQuery<ProcesoNovedad>(queryString).ToList();
        }

        public List<ProcesoPaso_MFM> SeleccionarProcesoPasos(decimal codProceso)
        {
            // SELECT * returns the columns of both joined tables, and SqlQuery maps them by name
            // onto ProcesoPaso_MFM properties.
            string queryString = string.Format(@"
            SELECT *
            FROM PROCESOPASO_TFM PP
            INNER JOIN PASOXPROCESO_TFM PXP ON PXP.CODPROCESOPASO = PP.CODPROCESOPASO
            WHERE PXP.CODPROCESO = {0}", codProceso); 

            return _contexto.Database.SqlQuery<ProcesoPaso_MFM>(queryString).ToList();
        }

        public List<ProcesoNovedad_MFM> SeleccionarProcesoNovedad(decimal codNovedad)
        {
            // Returns the history in chronological order, and CODPROCESONOVEDAD breaks ties
            // between rows with the same FECHA.
            return _contexto.ProcesoNovedad_MFM.Where(x => x.CODNOVEDAD == codNovedad).OrderBy(x => x.FECHA).ThenBy(x => x.CODPROCESONOVEDAD).ToList();
        }

        public ProcesoNovedad_MFM Seleccionar(decimal codProcesoNovedad)
        {
            return _contexto.ProcesoNovedad_MFM.Where(x => x.CODPROCESONOVEDAD == codProcesoNovedad).FirstOrDefault();
        }

        public ProcesoAccion_MFM SeleccionarProcesoAccion(decimal codProcesoPaso, decimal codEstadoPaso)
        {
            // Returns null when nothing matches. No ordering is applied, so when several rows
            // match, the database decides which one comes back.
            return _contexto.ProcesoAccion_MFM.Where(x => x.CODPROCESOPASO == codProcesoPaso && x.CODESTADOPASO == codEstadoPaso).FirstOrDefault();
        }

        public decimal SeleccionarProceso(decimal codTipoNovedad)
        {
            string queryString = string.Format(@"
            SELECT CODPROCESO FROM PROCESOXTIPONOVEDAD_TFM
            WHERE CODTIPONOVEDAD = {0}", codTipoNovedad);

            decimal? codProceso = _contexto.Database.SqlQuery<decimal?>(queryString).FirstOrDefault();

            // 0 stands for no mapping, and it is returned both when no row exists and when
            // CODPROCESO is null.
            return codProceso != null ? codProceso.Value : 0;
        }

        public bool EstaEnGALBEDEX(string numerodocumento)
        {
            // Selects a constant 1 for each active row with this number, and calling ToString on a
            // null number throws before any query runs.
            string queryString = @"
                SELECT " + Motor.Sql.ConvNumber("1") + @" FROM AFILIADO_TFM
                WHERE NUMERODOCUMENTO = " + Motor.Sql.Cadena(numerodocumento.ToString()) + @"
                AND ACTIVO = " + Motor.Sql.Cadena("1");
            // Any matching row yields a non-null value and gives true, while no row yields null
            // and gives false.
            return _contexto.Database.SqlQuery<decimal?>(queryString).FirstOrDefault() == null ? false : true;
        }
    }
}
