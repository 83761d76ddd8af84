/*
 * Reverses a recorded retirement of a vinculación. CargarDatos copies the current retirement
 * fields into a reversal model. ReversarRetiro then clears retirement on the vinculación and sets
 * its state to 1, and inserts or updates the matching reversal record. It also closes the latest
 * detail row and adds a new type-4 detail row copied from it, then saves everything in one
 * SaveChanges. To make this atomic with other work, call IniciarTransaccion first and then
 * ConfirmarTransaccion or CancelarTransaccion.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvbeLio.PP.BD
{
    public class ReversoRetiroVinculacionBD : BaseBD
    {
        private PPContexto _contexto;

        /// <summary>
        /// Null unless IniciarTransaccion has been called. The confirm and cancel methods reset it
        /// to null.
        /// </summary>
        public System.Data.Entity.DbContextTransaction Transaction { get; set; }

        public ReversoRetiroVinculacionBD(Motor MotorBD) : base(MotorBD)
        {
            _contexto = new PPContexto(Motor);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _contexto.Dispose();

            _contexto = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// The returned model carries CODEMPLEADO and the retirement fields but not NUMVINCULACION,
        /// which ReversarRetiro needs for its lookups.
        /// </summary>
        public ReversoVinculacion_MPP CargarDatos(decimal numvinculacion)
        {
            ReversoVinculacion_MPP modelo = new ReversoVinculacion_MPP();

            Vinculacion_MPP anterior = new Vinculacion_MPP();

            // Uses its own VinculacionBD, disposed here, rather than this class's context.
            using(VinculacionBD vinculacionBD = new VinculacionBD(Motor))
            {
                anterior = vinculacionBD.SeleccionarModelo(numvinculacion, 0);

                modelo.CODEMPLEADO = anterior.CODEMPLEADO;
                modelo.RETIROCODACTOADMINISTRATIVO = anterior.RETIROCODACTOADMINISTRATIVO;
                modelo.RETIROFECHAACTOADMINISTRATIVO = anterior.RETIROFECHAACTOADMINISTRATIVO;
                modelo.RETIRONUMEROACTOADMINISTRATIVO = anterior.RETIRONUMEROACTOADMINISTRATIVO;
                modelo.RETIROFECHA = anterior.RETIROFECHA;
                modelo.RETIROFECHALIQ = anterior.RETIROFECHALIQ;
            }
            return modelo;
        }

        public void ReversarRetiro(ReversoVinculacion_MPP modelo)
        {
            // Both lookups require the vinculación number and the employee code to match.
            Vinculacion_MPP vinculacion = _contexto.Vinculacion_MPP.Where(x => x.NUMVINCULACION == modelo.NUMVINCULACION && x.CODEMPLEADO == modelo.CODEMPLEADO).FirstOrDefault();

            ReversoVinculacion_MPP reverso = _contexto.ReversoVinculacion_MPP.Where(x => x.NUMVINCULACION == modelo.NUMVINCULACION && x.CODEMPLEADO == modelo.CODEMPLEADO).FirstOrDefault();

            // When no vinculación matches, the exception is thrown before anything is changed or
            // saved.
            if (vinculacion != null)
            {
                vinculacion.CODCAUSARETIRO = null;
                vinculacion.RETIROFECHALIQ = null;
                vinculacion.RETIROFECHA = null;
                vinculacion.RETIROFECHAACTOADMINISTRATIVO = null;
                vinculacion.RETIROCODACTOADMINISTRATIVO = null;
                vinculacion.RETIRONUMEROACTOADMINISTRATIVO = null;
                vinculacion.RETIROCONFIRMADO = 'N';
                vinculacion.CODVINCULACIONESTADO = 1;

                if (reverso == null)
                    _contexto.ReversoVinculacion_MPP.Add(modelo);
                else
                {
                    reverso.CODMOTIVOACTUALIZACION = modelo.CODMOTIVOACTUALIZACION;
                    reverso.FECHAACTOADMINISTRATIVO = modelo.FECHAACTOADMINISTRATIVO;
                    reverso.CODACTOADMINISTRATIVO = modelo.CODACTOADMINISTRATIVO;
                    reverso.NUMEROACTOADMINISTRATIVO = modelo.NUMEROACTOADMINISTRATIVO;
                    reverso.RETIROCODACTOADMINISTRATIVO = modelo.RETIROCODACTOADMINISTRATIVO;
                    reverso.RETIROFECHA = modelo.RETIROFECHA;
                    reverso.RETIROFECHAACTOADMINISTRATIVO = modelo.RETIROFECHAACTOADMINISTRATIVO;
                    reverso.RETIROFECHALIQ = modelo.RETIROFECHALIQ;
                    reverso.RETIRONUMEROACTOADMINISTRATIVO = modelo.RETIRONUMEROACTOADMINISTRATIVO;
                }
            }
            else
            {
                throw new System.ApplicationException(string.Format("No se encontró la vinculación {0}", modelo.NUMVINCULACION));
            }

            // Maps the update reason to a novelty code through the MOTACTXCODTIPNOVEDAD alias
            // table, passing "0" as the fallback. An empty result keeps the previous row's novelty
            // code, and non-numeric text makes decimal.Parse throw.
            string codvinculacionnovedad = Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'MOTACTXCODTIPNOVEDAD' AND CODENTRADA = " + Motor.Sql.Numero(modelo.CODMOTIVOACTUALIZACION), "0").ToString();

            var lisTiporeg = new List<decimal> { 1, 2 };

            // Picks the detail row with the latest start date among those of type 1 or 2 that have
            // a start date. That row is the template for the new row and is then closed.
            var anterior = _contexto.VinculacionDet_MPP.Where(x => x.FECHAINI.HasValue && x.NUMVINCULACION == modelo.NUMVINCULACION && x.CODEMPLEADO == modelo.CODEMPLEADO && lisTiporeg.Contains(x.TIPOREG)).OrderByDescending(x => x.FECHAINI).FirstOrDefault();

            VinculacionDet_MPP nuevo = new VinculacionDet_MPP()
            {
                BASICO = anterior.BASICO,
                BASICOENCARGO = anterior.BASICOENCARGO,
                CODACTOADMINISTRATIVO = modelo.CODACTOADMINISTRATIVO,
                CODAREA = anterior.CODAREA,
                CODAREAEDUCATIVA = anterior.CODAREAEDUCATIVA,
                CODAREAEDUCATIVATECNICA = anterior.CODAREAEDUCATIVATECNICA,
                CODCARGOEMPRESA = anterior.CODCARGOEMPRESA,
                CODCENTROCOSTO = anterior.CODCENTROCOSTO,
                CODCENTROCOSTOENCARGO = anterior.CODCENTROCOSTOENCARGO,
                CODCIUDADUBICACIONLABORAL = anterior.CODCIUDADUBICACIONLABORAL,
                CODDEDICACIONLABORAL = anterior.CODDEDICACIONLABORAL,
                CODDEPENDENCIA = anterior.CODDEPENDENCIA,
                CODDEPENDENCIAENCARGO = anterior.CODDEPENDENCIAENCARGO,
                CODEMPLEADO = anterior.CODEMPLEADO,
                CODENCARGO = anterior.CODENCARGO,
                CODESQUEMA = anterior.CODESQUEMA,
                CODFRECUENCIA = anterior.CODFRECUENCIA,
                CODGRUPORIESGO = anterior.CODGRUPORIESGO,
                CODNIVELCONTRATACION = anterior.CODNIVELCONTRATACION,
                CODNIVELDICTA = anterior.CODNIVELDICTA,
                CODNIVELEDUCACION = anterior.CODNIVELEDUCACION,
                CODOCURRENCIA = anterior.CODOCURRENCIA,
                CODOCURRENCIAREF = anterior.CODOCURRENCIAREF,
                CODSITUACIONLABORAL = anterior.CODSITUACIONLABORAL,
                CODSUCURSAL = anterior.CODSUCURSAL,
                CODTURNO = anterior.CODTURNO,
                CODVINCULACIONNOVEDAD = string.IsNullOrEmpty(codvinculacionnovedad) ? anterior.CODVINCULACIONNOVEDAD : decimal.Parse(codvinculacionnovedad),
                CODVINCULACIONTIPO = anterior.CODVINCULACIONTIPO,
                DETORIGEN = anterior.DETORIGEN,
                DETORIGEN2 = anterior.DETORIGEN2,
                FECHAACTOADMINISTRATIVO = modelo.FECHAACTOADMINISTRATIVO,
                FECHACREACION = anterior.FECHACREACION,
                FECHAFIN = null,
                FECHAFINLIQ = null,
                FECHAINI = DateTime.Now,
                FECHAINILIQ = DateTime.Now,
                FECHALIQRETROACTIVO = null,
                FECHAMODIFICACION = null,
                FECHAMONITOREO= null,
                GRADO = anterior.GRADO,
                GRADOENCARGO = anterior.GRADOENCARGO,
                HORASTRAB = anterior.HORASTRAB,
                MANEJAPUNTOS = anterior.MANEJAPUNTOS,
                NUMEROACTOADMINISTRATIVO = modelo.NUMEROACTOADMINISTRATIVO,
                NUMVINCULACION = anterior.NUMVINCULACION,
                OBS = anterior.OBS,
                ORIGEN = anterior.ORIGEN,
                OTRAAREAEDUCATIVATECNICA = anterior.OTRAAREAEDUCATIVATECNICA,
                REALVINCULACIONDET = anterior.REALVINCULACIONDET,
                REFNUMVINCULACION = anterior.REFNUMVINCULACION,
                REFVINCULACIONDET = anterior.REFVINCULACIONDET,
                TIPOREG = 4,
                USUARIO = anterior.USUARIO,
                VINCULACIONDET= ObtenerConsecutivoVD(anterior.NUMVINCULACION)
            };

            // The old row ends one day before the new row starts, and both keep the current time
            // of day. It becomes type 2, leaving the new type-4 row as the open one.
            anterior.FECHAFIN = DateTime.Now.AddDays(-1);
            anterior.FECHAFINLIQ = DateTime.Now.AddDays(-1);
            anterior.TIPOREG = 2;

            _contexto.VinculacionDet_MPP.Add(nuevo);
            // This single save writes the vinculación, the reversal record, the closed row and the
            // new row together.
            _contexto.SaveChanges();
        }
        /// <summary>
        /// The transaction is opened on this context's database, so later SaveChanges calls run
        /// inside it.
        /// </summary>
        public void IniciarTransaccion()
        {
            Transaction = _contexto.Database.BeginTransaction();
        }

        public void ConfirmarTransaccion()
        {
            // Does nothing without an open transaction. After a commit it disposes and clears the
            // transaction so a new one can be started.
            if (Transaction != null)
            {
                Transaction.Commit();
                Transaction.Dispose();
                Transaction = null;
            }
        }

        public void CancelarTransaccion()
        {
            // Rolls back everything saved since IniciarTransaccion. It is a no-op when none is
            // open.
            if (Transaction != null)
            {
                Transaction.Rollback();
                Transaction.Dispose();
                Transaction = null;
            }
        }

        /// <summary>
        /// The optional context lets callers number rows through another PPContexto. Existing
        /// numbers 1, 2 and 5 give 6.
        /// </summary>
        public decimal ObtenerConsecutivoVD(decimal numvinculacion, PPContexto contexto = null)
        {
            if (contexto == null) contexto = _contexto;

            decimal vinculaciondet = 0;

            // Max over an empty set would throw for a non-nullable value, so Any is checked first.
            // With no rows the result is 1.
            if (contexto.VinculacionDet_MPP.Any(x => x.NUMVINCULACION == numvinculacion))
            {
                vinculaciondet = contexto.VinculacionDet_MPP.Where(x => x.NUMVINCULACION == numvinculacion).Max(x => x.VINCULACIONDET);
            }

            return vinculaciondet + 1;
        }
    }
}
