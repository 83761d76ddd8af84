/*
 * Gives read and insert access to fallo records of a prestacion, together with their lookup lists
 * and factor detail rows, over a BDContextoPrestacionesEconomicas owned by the instance. Most
 * queries use LINQ on that shared context, while ExisteFalloNumeroProcesoEnCurso builds raw SQL
 * whose values are gathered through Motor. CrearGestionarFallo checks for an existing fallo on the
 * shared context before inserting through a fresh context under its own transaction. The using
 * aliases make PrestacionFallo_MPE, TipoFallo_MPE and LiquidacionFactor_M name the TO types from
 * FendaNo.Modelo.PE.TO.
 */
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.BD;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using FendaNo.Modelo.PE;
using LiquidacionFactor_M = FendaNo.Modelo.PE.TO.LiquidacionFactor_M_TO;
using PrestacionFallo_MPE = FendaNo.Modelo.PE.TO.PrestacionFallo_MPE_TO;
using TipoFallo_MPE = FendaNo.Modelo.PE.TO.TipoFallo_MPE_TO;

namespace EvbeLio.PE.BD
{
    public class PrestacionFalloBD : BaseBD
    {
        BDContextoPrestacionesEconomicas _contexto;

        public PrestacionFalloBD(Motor MotorBD) : base(MotorBD)
        {
            _contexto = new BDContextoPrestacionesEconomicas(Motor);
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
        /// <summary>
        /// Returns the first fallo for the prestacion code, or null. An optional context lets the
        /// lookup run inside a caller's transaction.
        /// </summary>
        public PrestacionFallo_MPE Seleccionar(decimal codPrestacionEconomica, BDContextoPrestacionesEconomicas contexto = null)
        {
            if (contexto == null) contexto = _contexto;
            return contexto.PrestacionFallo_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
        }
        /// <summary>
        /// True cuando otra prestación del empleado con el mismo número de proceso de fallo y tipo de trámite
        /// está en un estado que no es final ni 99 (la regla de ProcesoPrestacionBD.ExisteSolicitudPrestacionEnCurso).
        /// </summary>
        public bool ExisteFalloNumeroProcesoEnCurso(string numeroProceso, decimal codEmpleado, decimal codTipoTramite)
        {
            // parametros receives the values given to Motor.CrearParamEF and is passed to SqlQuery
            // together with the text.
            var parametros = new List<object>();
            // Each matching row selects the constant 1. The {99m} literal is written into the SQL
            // text as 99 rather than sent as a parameter.
            string consulta = $@"
                SELECT {Motor.Sql.ConvNumber("1")}
                FROM PRESTACIONECONOMICA_TPE PE
                INNER JOIN PRESTACIONFALLO_TPE PF ON PF.CODPRESTACIONECONOMICA = PE.CODPRESTACIONECONOMICA
                INNER JOIN ESTADOPRESTACION_TPE EP ON EP.CODESTADOPRESTACION = PE.CODESTADOPRESTACION
                WHERE PE.CODEMPLEADO = {Motor.CrearParamEF(parametros, codEmpleado)}
                AND PE.CODTIPOTRAMITE = {Motor.CrearParamEF(parametros, codTipoTramite)}
                AND PF.NUMEROPROCESO = {Motor.CrearParamEF(parametros, numeroProceso)}
                AND EP.ESESTADOFINAL <> 'S'
                AND EP.CODESTADOPRESTACION <> {99m}";
            // Any matching row gives 1, so HasValue is true. With no rows, FirstOrDefault yields
            // null and the result is false.
            return _contexto.Database.SqlQuery<decimal?>(consulta, parametros.ToArray()).FirstOrDefault().HasValue;
        }

        public List<TipoSolicitante_MPE> SeleccionarTipoSolicitante() 
        {
            return _contexto.TipoSolicitante_MPE.ToList();
        }
        public List<TipoFallo_MPE> SeleccionarTipoFallo()
        {
            return _contexto.TipoFallo_MPE.ToList();
        }
        /// <summary>
        /// The existence check runs on the shared context, outside the new transaction. When a
        /// fallo already exists for the prestacion, the method returns without writing.
        /// </summary>
        public void CrearGestionarFallo(PrestacionFallo_MPE prestacionFallo) 
        {
            PrestacionFallo_MPE id = Seleccionar(prestacionFallo.CODPRESTACIONECONOMICA);
            if (id != null) return;
            using (BDContextoPrestacionesEconomicas contexto = new BDContextoPrestacionesEconomicas(Motor))
            using (DbContextTransaction transaccion = contexto.Database.BeginTransaction())
            {
                Insertar(prestacionFallo, contexto);
                transaccion.Commit();
            }
        }
        /// <summary>
        /// SaveChanges runs right after Add. With no context argument, it saves on the shared
        /// context along with any other pending changes there.
        /// </summary>
        public void Insertar(PrestacionFallo_MPE prestacionFallo,BDContextoPrestacionesEconomicas contexto = null) 
        {
            if (contexto == null) contexto = _contexto;
            contexto.PrestacionFallo_MPE.Add(prestacionFallo);
            contexto.SaveChanges();
        }
        /// <summary>
        /// With a parent code, this returns the children of that parent and excludes a row that is
        /// its own parent. For example, parent 5 returns rows whose parent is 5, except the row
        /// with code 5. With null, the ?? turns the test into parent equals own code, so only rows
        /// that are their own parent come back. Results are ordered by code.
        /// </summary>
        public List<TipoProcesoFallo_MPE> ObtenerListaTipoProcesoFallo(decimal?codTipoProcesoPadre)
        {
            var lista = _contexto.TipoProcesoFallo_MPE.Where(
                x => x.CODTIPOPROCESOFALLOPADRE == (codTipoProcesoPadre ?? x.CODTIPOPROCESOFALLO) &&
                     (!codTipoProcesoPadre.HasValue || x.CODTIPOPROCESOFALLO != x.CODTIPOPROCESOFALLOPADRE))
                .OrderBy(x => x.CODTIPOPROCESOFALLO).ToList();
            return lista;
        }
        /// <summary>
        /// Because this is an inner join, detail rows whose CODFACTOR has no Factor_MPE entry are
        /// dropped. Each remaining row carries the factor's name, its period and its value.
        /// </summary>
        public List<LiquidacionFactor_M> CargarDetalles(decimal codPrestacionEconomica) 
        {
            var consulta = from liq in _contexto.LiquidacionFactorDetalle_MPE
                           where liq.CODPRESTACIONECONOMICA == codPrestacionEconomica
                           join fac in _contexto.Factor_MPE on liq.CODFACTOR equals fac.CODFACTOR
                           select new LiquidacionFactor_M
                           {
                               CodFactor = fac.CODFACTOR,
                               Factor = fac.FACTOR,
                               FechaINI = liq.FECHAINI,
                               FechaFIN = liq.FECHAFIN,
                               Valor = liq.VALOR,
                              
                           };
            return consulta.ToList();
        }
    }
}
