/*
 * Reads and updates report, request and digital-signature rows through one Entity Framework
 * context that each instance creates from its engine and releases on dispose. Queries filter by a
 * decimal code and return the first match, a list or a joined projection. Updates load an entity,
 * change its fields in memory and call SaveChanges. ReiniciarActo chains deletes and updates
 * inside one database transaction, so its saves become permanent only when the final commit runs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Linq.Expressions;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.BD;
using System.Data.Entity;
using LinqKit;
using EVROLIN.HG.Comun;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PE;
using Reporte_MPE = FendaNo.Modelo.PE.TO.Reporte_MPE_TO;
using ParametroReporte_MPE = FendaNo.Modelo.PE.PEParticular.ParametroReporte_MH;
using ParametroTipoReporte_MPE = FendaNo.Modelo.PE.PEParticular.ParametroTipo_MH;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// All methods share the single context, so entities loaded by one call stay tracked and a
    /// later SaveChanges also persists any change made to them.
    /// </summary>
    public class ReporteBD : BaseBD
    {
        #region Constructor
        private BDContextoPrestacionesEconomicas _contexto;

        public ReporteBD(Motor MotorBD) : base(MotorBD)
        {
            _contexto = new BDContextoPrestacionesEconomicas(Motor); ;
        }

        /// <summary>
        /// The context is disposed only on managed disposal, but the field is cleared in both paths
        /// before the base class runs its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _contexto.Dispose();
            _contexto = null;
            base.Dispose(disposing);
        }
        #endregion Constructor

        #region Consultas

        /// <summary>
        /// Returns null when no report has the code.
        /// </summary>
        public Reporte_MPE Seleccionar(decimal codReporte)
        {
            return _contexto.Reporte_MPE
                .Where(x => x.CODREPORTE == codReporte).FirstOrDefault();
        }
        
        public List<ParametroReporte_MPE> SeleccionarParametro(decimal codReporte)
        {
            return _contexto.ParametroReporte_MPE
                .Where(x => x.CODREPORTE == codReporte)
                .ToList();
        }

        /// <summary>
        /// Parameters are filtered by report first and then inner-joined to parameter types on the
        /// type code, so a parameter with no matching type row is dropped; nothing runs against the
        /// database until ToList.
        /// </summary>
        public List<ParametroReporte_M> SeleccionarParametroConTipo(decimal codReporte)
        {
            var psTemp = _contexto.ParametroReporte_MPE
                .Where(pr => pr.CODREPORTE == codReporte);
            var pitemp = _contexto.ParametroTipoReporte_MPE;
            var psConTipo = psTemp.Join(pitemp, pt => pt.CODPARAMETROTIPO, pi => pi.CODPARAMETROTIPO, (pt, pi) => new { pt, pi })
                .Select(a => new ParametroReporte_M
                {
                    Parametro = a.pt,
                    ParametroTipo = a.pi
                });
            return psConTipo.ToList();
        }

        public void ActualizarRequiereFirma(decimal codReporte, string requiereFirma)
        {
            var r = _contexto.Reporte_MPE.Where(x => x.CODREPORTE == codReporte).FirstOrDefault();
            r.REQUIEREFIRMADIGITAL = requiereFirma;

            _contexto.SaveChanges();
        }

        /// <summary>
        /// Names are inserted by plain text replacement of every occurrence of the words Elaboro,
        /// Reviso and Aprobo, in both the parameter XML and the request text. The replacements run
        /// in that order, so a name given for elaboro that itself contains Reviso or Aprobo is
        /// replaced again by the later calls.
        /// </summary>
        public void ActualizarPeticionEstado(decimal codPeticion, string estado, string elaboro, string reviso, string aprobo)
        {
            var r = _contexto.Peticion_MPE.Where(x => x.CODPETICION == codPeticion).FirstOrDefault();
            r.ESTADO = estado;
            r.PARAMXML = r.PARAMXML.Replace("Elaboro", elaboro);
            r.PARAMXML = r.PARAMXML.Replace("Reviso", reviso); 
            r.PARAMXML = r.PARAMXML.Replace("Aprobo", aprobo);
            r.PETICION = r.PETICION.Replace("Elaboro", elaboro);
            r.PETICION = r.PETICION.Replace("Reviso", reviso);
            r.PETICION = r.PETICION.Replace("Aprobo", aprobo);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Unlike the other overload, a request that does not exist is ignored and nothing is
        /// saved.
        /// </summary>
        public void ActualizarPeticionEstado(decimal codPeticion, string estado, string estadoDescripcion)
        {
            var peticion = _contexto.Peticion_MPE.Where(x => x.CODPETICION == codPeticion).FirstOrDefault();
            if (peticion != null)
            {
                peticion.ESTADO = estado;
                peticion.ESTADODESCRIPCION = estadoDescripcion;
                _contexto.SaveChanges();
            }
        }

        public Peticion_MPE SeleccionarPeticion(decimal codPeticion)
        {
            return _contexto.Peticion_MPE
                .Where(x => x.CODPETICION == codPeticion).FirstOrDefault();
        }

        /// <summary>
        /// Archivo generado por una petición, con el nombre y el estado de la petición; null si la
        /// petición no tiene archivo.
        /// </summary>
        public PeticionArchivo_M SeleccionarPeticionArchivo(decimal codPeticion)
        {
            // The inner join yields a row only when a file row exists for the request; with
            // several file rows, FirstOrDefault takes one with no ordering applied.
            return (from p in _contexto.Peticion_MPE
                    join pa in _contexto.PeticionArchivo_MPE on p.CODPETICION equals pa.CODPETICION
                    where p.CODPETICION == codPeticion
                    select new PeticionArchivo_M
                    {
                        CODPETICION = p.CODPETICION,
                        PETICION = p.PETICION,
                        FORMATO = pa.FORMATO,
                        ARCHIVOBYTE = pa.ARCHIVO,
                        ESTADO = p.ESTADO
                    }).FirstOrDefault();
        }

        public List<FirmaDigitalGestionar_MPE> SeleccionarFirmaDigitalGestionar(decimal codPeticion)
        {
            return _contexto.FirmaDigitalGestionar_MPE
                .Where(x => x.CODPETICION == codPeticion)
                .ToList();
        }

        /// <summary>
        /// Resets a request so that signing starts over: its signature-management rows are deleted,
        /// its report is flagged "S" for requiring a digital signature, and the request returns to
        /// type "JR", state "I" and description "Iniciando...".
        /// </summary>
        public void ReiniciarActo(decimal codPeticion)
        {
            // Each step calls SaveChanges inside this transaction; if any step throws, the using
            // block disposes the transaction without Commit and the earlier saves are rolled back.
            using (var transaction = _contexto.Database.BeginTransaction())
            {
                var firmaDigitalgstionar = _contexto.FirmaDigitalGestionar_MPE
                    .Where(x => x.CODPETICION == codPeticion).ToList();
                if (firmaDigitalgstionar != null)
                {
                    _contexto.FirmaDigitalGestionar_MPE.RemoveRange(firmaDigitalgstionar);
                    _contexto.SaveChanges();
                }

                // The report is reached through the request's report code, and the flag is set on
                // that report row, so every request that shares the report sees it.
                var r = _contexto.Peticion_MPE
                    .Join(_contexto.Reporte_MPE, 
                        pt => pt.CODREPORTE,
                        rp => rp.CODREPORTE,
                        (pt, rp) => new { pt, rp })
                    .Where(x => x.pt.CODPETICION == codPeticion)
                    .Select(h => h.rp)
                    .FirstOrDefault();
                if (r != null)
                {
                    r.REQUIEREFIRMADIGITAL = "S";
                    _contexto.SaveChanges();
                }

                var p = _contexto.Peticion_MPE
                    .Where(x => x.CODPETICION == codPeticion).FirstOrDefault();
                if (p != null)
                {
                    p.PETICIONTIPO = "JR";
                    p.ESTADO = "I";
                    p.ESTADODESCRIPCION = "Iniciando...";
                    _contexto.SaveChanges();
                }

                transaction.Commit();
            }
        }

        #endregion Consultas
    }
}
