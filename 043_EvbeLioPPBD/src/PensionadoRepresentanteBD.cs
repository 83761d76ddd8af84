/*
 * Reads and writes pensioner representatives through one BDContextoPension that the constructor
 * creates and Dispose releases. Every method shares that context's tracked entities and pending
 * changes. Lists filter by vinculación, document and state. Each write saves through the context
 * and then records an audit trail entry with the serialized row, plus the row as it was before the
 * change for updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;
using PensionadoRepresentante_MPP = FendaNo.Modelo.Pensionado.PensionadoRepresentante_MPP;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Acceso a PENSIONADOREPRESENTANTE y su histórico (BDContextoPension): un representante por vinculación.
    /// </summary>
    public class PensionadoRepresentanteBD : BaseBD
    {
        /// <summary>
        /// Entities returned by Seleccionar stay tracked, so edits made to them are written by the
        /// next SaveChanges in any method here.
        /// </summary>
        private BDContextoPension _contexto;

        public PensionadoRepresentanteBD(Motor motorBD) : base(motorBD)
        {
            _contexto = new BDContextoPension(Motor);
        }

        /// <summary>
        /// The field is cleared after release, so a later call finds it null instead of reaching a
        /// disposed context.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && _contexto != null)
                _contexto.Dispose();
            _contexto = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each filter applies only when it has a value, and a blank document counts as none.
        /// Sorting runs in the database. The projection runs in memory after ToList, where the name
        /// keeps only non-blank parts: "ANA", null, "DIAZ", "" gives "ANA DIAZ".
        /// </summary>
        public List<PensionadoRepresentanteItem_M> CargarFiltro(PensionadoRepresentanteFiltro_M modelo)
        {
            var consulta = _contexto.PensionadoRepresentante_MPP.AsQueryable();
            if (modelo.NUMVINCULACION.HasValue) consulta = consulta.Where(x => x.NUMVINCULACION == modelo.NUMVINCULACION.Value);
            if (!string.IsNullOrWhiteSpace(modelo.NUMERODOCUMENTO)) consulta = consulta.Where(x => x.NUMERODOCUMENTO == modelo.NUMERODOCUMENTO);
            if (modelo.CODESTADO.HasValue) consulta = consulta.Where(x => x.CODESTADO == modelo.CODESTADO.Value);

            return consulta.OrderBy(x => x.NUMVINCULACION).ToList()
                .Select(x => new PensionadoRepresentanteItem_M
                {
                    Codigo = x.NUMVINCULACION.ToString(),
                    Representante = string.Join(" ", new[] { x.NOMBRE1, x.NOMBRE2, x.APELLIDO1, x.APELLIDO2 }.Where(n => !string.IsNullOrWhiteSpace(n)))
                }).ToList();
        }

        public PensionadoRepresentante_MPP Seleccionar(decimal numVinculacion)
        {
            return _contexto.PensionadoRepresentante_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion);
        }

        public PensionadoRepresentante_M SeleccionarParaEditar(decimal numVinculacion)
        {
            // Never returns a null representative. When none exists, it hands back an empty one
            // already keyed to the vinculación, which Actualizar then inserts.
            return new PensionadoRepresentante_M { PensionadoRepresentante = Seleccionar(numVinculacion) ?? new PensionadoRepresentante_MPP { NUMVINCULACION = numVinculacion } };
        }

        public void Insertar(PensionadoRepresentante_MPP modelo)
        {
            _contexto.PensionadoRepresentante_MPP.Add(modelo);
            _contexto.SaveChanges();
            Motor.Auditoria.Pista("PP", "PensionadoRepresentante", "I", Motor.Auditoria.SerializarObjetoJson(modelo));
        }

        /// <summary>
        /// Guarda el representante y, si llega, la fila de histórico con el siguiente consecutivo de la vinculación.
        /// </summary>
        public void Actualizar(PensionadoRepresentante_MPP modelo, PensionadoRepresentante_H_MPP historico)
        {
            PensionadoRepresentante_MPP actual = Seleccionar(modelo.NUMVINCULACION);
            // The prior state is captured before any change so the audit entry can show before and
            // after; with no existing row it serializes null.
            string anterior = Motor.Auditoria.SerializarObjetoJson(actual);
            if (actual == null)
                _contexto.PensionadoRepresentante_MPP.Add(modelo);
            else
                _contexto.Entry(actual).CurrentValues.SetValues(modelo);

            if (historico != null)
            {
                // This is the next consecutive within the vinculación: with history rows 1 to 3 it
                // gets 4, and with none the null Max becomes 0, so it gets 1. One SaveChanges
                // writes both rows.
                historico.CONSECUTIVO = (_contexto.PensionadoRepresentante_H_MPP.Where(h => h.NUMVINCULACION == historico.NUMVINCULACION).Max(h => (decimal?)h.CONSECUTIVO) ?? 0) + 1;
                _contexto.PensionadoRepresentante_H_MPP.Add(historico);
            }
            _contexto.SaveChanges();
            Motor.Auditoria.Pista("PP", "PensionadoRepresentante", "U", Motor.Auditoria.SerializarObjetoJson(modelo), anterior);
        }

        /// <summary>
        /// Otra vinculación tiene un representante con el mismo banco y número de cuenta.
        /// </summary>
        public bool ExisteBancoCuenta_Representante(decimal numVinculacion, decimal codBanco, string numCuenta)
        {
            // The vinculación itself is excluded, so keeping its own account does not count as a
            // duplicate.
            return _contexto.PensionadoRepresentante_MPP.Any(x => x.NUMVINCULACION != numVinculacion && x.CODBANCO == codBanco && x.NUMCUENTA == numCuenta);
        }

        /// <summary>
        /// Algún representante de pensionado usa el banco y número de cuenta que registra el empleado.
        /// </summary>
        public bool ExisteBancoCuenta_InfoBancaria(decimal codEmpleado, decimal codBanco, string numCuenta)
        {
            return _contexto.PensionadoRepresentante_MPP.Any(x => x.CODBANCO == codBanco && x.NUMCUENTA == numCuenta);
        }

        public bool ExisteBancoSucursal(decimal codBancoSucursal, decimal codBanco)
        {
            return _contexto.BancoSucursal_MPP.Any(x => x.CODBANCOSUCURSAL == codBancoSucursal && x.CODBANCO == codBanco);
        }

        public void CambiarEstadoRepresentante(string numeroDocumento, decimal codEstado, decimal codTipoDocumento, decimal numVinculacion, DateTime? fechaFallecimiento = null)
        {
            // The match needs vinculación, document type and number together. If nothing matches,
            // nothing changes and no audit entry is written.
            var representante = _contexto.PensionadoRepresentante_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion && x.NUMERODOCUMENTO == numeroDocumento && x.CODTIPODOCUMENTO == codTipoDocumento);
            if (representante == null) return;
            string anterior = Motor.Auditoria.SerializarObjetoJson(representante);
            representante.CODESTADO = codEstado;
            // A null date leaves any stored death date unchanged.
            if (fechaFallecimiento.HasValue) representante.FECHAFALLECIMIENTO = fechaFallecimiento;
            representante.FECHAMODIFICACION = DateTime.Now;
            representante.USUARIO = Motor.Certificado.Usuario;
            _contexto.SaveChanges();
            Motor.Auditoria.Pista("PP", "PensionadoRepresentante", "U", Motor.Auditoria.SerializarObjetoJson(representante), anterior);
        }
    }
}
