/*
 * Looks up pensioner employee records and consolidates one year of pensioner payroll for an income
 * and withholding certificate. Most lookups query _contextoPensionado and return the first match,
 * or null when nothing matches. ObtenerPensionadoPorRepresentante first finds an active
 * representative, then reaches the employee through the representative's NUMVINCULACION.
 * CargarConsolidadoPensionado totals a year's liquidation rows per concept and turns each total
 * into a certificate line through ConvertirACertificado. ValidarExistenciaEmpleado is the only
 * method that reads _contexto rather than the pensioner context.
 */
using System;
using System.Data;
using System.Linq;
using EVROLIN.HG.BD;
using System.Linq.Expressions;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using System.Data.SqlClient;
using EvbeLio.PE.BD.Contexto;
using LinqKit;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PE.BD
{
    public partial class CertificacionIngRetGalbedexBD : BaseBD
    {
        #region Obtener Numero de Vinculacion

        /// <summary>
        /// Pairs employees with their Pensionado_MPP rows on CODEMPLEADO and keeps the first pair's
        /// NUMVINCULACION, so an employee with no pensionado row gives no result.
        /// </summary>
        public decimal? ObtenerVinculacionRef(decimal codEmpleado) {
            var query = _contextoPensionado.Empleado_MPP.Join(_contextoPensionado.Pensionado_MPP, e => e.CODEMPLEADO, pe => pe.CODEMPLEADO, (e,pe) => new { e, pe }).Where(x=>x.pe.CODEMPLEADO == codEmpleado).Select(x=>x.pe.NUMVINCULACION);
            return  query.FirstOrDefault();
        }

        #endregion Obtener Numero de Vinculacion

        #region ObtenerEmpleadoInfo

        public FendaNo.Modelo.Pensionado.Empleado_MPP ObtenerEmpleadoInfo(decimal codEmpleado)
        {
            var query = _contextoPensionado.Empleado_MPP.Where(x => x.CODEMPLEADO == codEmpleado);
            return query.FirstOrDefault();
        }

        #endregion ObtenerEmpleadoInfo

        #region Obtener Pensionado

        public FendaNo.Modelo.Pensionado.Empleado_MPP ObtenerPensionado(string numeroDocumento, decimal codTipoDocumento)
        {
            // If several employees share the document number and type, FirstOrDefault keeps
            // whichever the store returns first.
            var query = _contextoPensionado.Empleado_MPP.Where(x => x.NUMDOCUMENTO == numeroDocumento && x.CODTIPODOCUMENTO ==codTipoDocumento);
            return query.FirstOrDefault();
        }

        #endregion Obtener Pensionado

        #region Obtener Pensionado

        public FendaNo.Modelo.Pensionado.Empleado_MPP ObtenerPensionado(decimal codEmpleado)
        {
            var query = _contextoPensionado.Empleado_MPP.Where(x => x.CODEMPLEADO == codEmpleado);
            return query.FirstOrDefault();
        }

        #endregion Obtener Pensionado

        #region Obtener Pensionado Por Representante

        public FendaNo.Modelo.Pensionado.Empleado_MPP ObtenerPensionadoPorRepresentante(string numeroDocumento, decimal codTipoDocumento)
        {
            // Only representatives with CODESTADO equal to 1 count here.
            var representante = _contextoPensionado.PensionadoRepresentante_MPP
                .FirstOrDefault(x =>
                    x.NUMERODOCUMENTO == numeroDocumento
                    && x.CODTIPODOCUMENTO == codTipoDocumento
                    && x.CODESTADO == 1);

            // Unlike the other lookups, a missing representative throws ApplicationException
            // instead of returning null.
            if (representante == null)
                throw new System.ApplicationException($"No se encontro un representante con numero de documento {numeroDocumento} y tipo de documento {codTipoDocumento}");

            // Reaches the employee through Vinculacion_MPP on CODEMPLEADO, matching the
            // representative's NUMVINCULACION, and returns null when no vinculacion matches.
            var pensionado = _contextoPensionado.Empleado_MPP.Join(_contextoPensionado.Vinculacion_MPP, e => e.CODEMPLEADO, v => v.CODEMPLEADO, (e,v) => new {e,v})
            .Where(x=>x.v.NUMVINCULACION == representante.NUMVINCULACION)
            .Select(x=>x.e);
            return pensionado.FirstOrDefault();
        }

        #endregion Obtener Pensionado Por Representante

        /// <summary>
        /// Pensionado del que la persona con el documento dado es beneficiaria: la vinculación de la
        /// persona registrada como empleado (como ObtenerPensionadoPorRepresentante, sin representante).
        /// </summary>
        public FendaNo.Modelo.Pensionado.Empleado_MPP ObtenerPensionadoPorBeneficiario(decimal codTipoDocumento, string numeroDocumento)
        {
            // Uses the same filter as ObtenerPensionado(string, decimal), but takes the parameters
            // in the opposite order.
            return _contextoPensionado.Empleado_MPP
                .FirstOrDefault(x => x.NUMDOCUMENTO == numeroDocumento && x.CODTIPODOCUMENTO == codTipoDocumento);
        }

        /// <summary>
        /// Nómina de pensionado liquidada al empleado en la vigencia, una línea por concepto (los RI restan,
        /// como en CronogramaPensionadoBD).
        /// </summary>
        public System.Collections.Generic.List<CertificadoIRGalbedex_MFM> CargarConsolidadoPensionado(decimal codEmpleado, string vigencia)
        {
            // A vigencia that is not numeric makes Convert.ToInt32 throw a FormatException before
            // any query runs.
            var valorVigencia = Convert.ToInt32(vigencia);
            string fuente = EnumFuenteConsolidacion.PEN.ToString();
            // Only the year of FECHA is compared, and RI rows are subtracted. For example, rows of
            // 100 and 30 for one concept, where the 30 is RI, give 100 - 30 = 70.
            var consolidado = _contextoPensionado.Liquidacion_MCL
                .Where(l => l.CODEMPLEADO == codEmpleado && l.FECHA.Year == valorVigencia)
                .GroupBy(l => l.CODCONCEPTO)
                .Select(g => new
                {
                    CODCONCEPTO = g.Key,
                    VALOR = g.Sum(l => l.VALOR * (l.CLASECONCEPTO == "RI" ? -1 : 1)),
                    VIGENCIA = vigencia,
                    FUENTE = fuente,
                    CODEMPLEADO = codEmpleado,
                    NATURALEZA = "I"
                }).ToList();
            // The earlier ToList has already loaded the grouped totals into memory, so
            // ConvertirACertificado runs on in-memory objects, one per concept.
            return consolidado.Select(x => ConvertirACertificado(x)).ToList();
        }

        #region Generar Carta

        #region Valida que la cedula exista en TH

        public bool ValidarExistenciaEmpleado(decimal codEmpleado)
        {
            // Queries _contexto, not the pensioner context. Any returns true when at least one
            // employee has this code.
            var query = _contexto.Empleado_MPP.Where(x => x.CODEMPLEADO == codEmpleado);
            return query.Any();
        }


        #endregion Valida que la cedula exista en TH


        #endregion Generar Carta

       
    }
}
