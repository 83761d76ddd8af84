/*
 * Handles the novelties of a vinculación: insert, update, delete, state change and a check on the
 * occurrence dates, each delegated to NovVinculacionBD. The instance owns one NovVinculacionBD
 * created from the Motor and released in Dispose; the date check opens its own.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using System;

namespace EvbeLio.PP.Proceso
{
    public class NovVinculacionPrc : BasePrc
    {
        private NovVinculacionBD bdNovVinculacion;
        
        public NovVinculacionPrc(Motor MotorBD) : base(MotorBD)
        {
            this.bdNovVinculacion = new NovVinculacionBD(MotorBD);
        }
        /// <summary>
        /// The owned NovVinculacionBD is disposed only when disposing is true, but the field is
        /// cleared on both paths.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                this.bdNovVinculacion.Dispose();
            }
            this.bdNovVinculacion = null;
            base.Dispose(disposing);
        }

        public void Insertar(Decimal NumVinculacion, Decimal CodVinculacionNovedad, DateTime FechaIni, Object FechaFin, Object CodActoAdministrativo, Object FechaActoAdministrativo, Object NumeroActoAdministrativo, Decimal Origen, Decimal DetOrigen, Decimal CodSituacionLaboral, Object Estado)
        {
            // The new sequence is the current value from SecuenciaNovVinculacion plus one, so 4
            // gives 5. Reading the value and inserting the row are separate calls.
            Decimal SecuenciaNovVinculacion = bdNovVinculacion.SecuenciaNovVinculacion(NumVinculacion) + 1;
            this.bdNovVinculacion.Insertar(NumVinculacion, SecuenciaNovVinculacion, CodVinculacionNovedad, FechaIni, FechaFin, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, Origen, DetOrigen, CodSituacionLaboral, Estado);
        }

        public void Actualizar(Decimal NumVinculacion, Decimal SecuenciaNovVinculacion, Decimal CodVinculacionNovedad, DateTime FechaIni, Object FechaFin, Object CodActoAdministrativo, Object ActoAdministrativoFecha, Object ActoAdministrativoNumero, Decimal Origen, Decimal DetOrigen)
        {
            this.bdNovVinculacion.Actualizar(NumVinculacion, SecuenciaNovVinculacion, CodVinculacionNovedad, FechaIni, FechaFin, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, Origen, DetOrigen);
        }

        public void Borrar(Decimal NumVinculacion, Decimal SecuenciaNovVinculacion)
        {
            this.bdNovVinculacion.Borrar(NumVinculacion, SecuenciaNovVinculacion);
        }

        public void ActualizarEstadoNovedad(Decimal NumVinculacion, Decimal Origen, Decimal DetOrigen, String Estado)
        {
            this.bdNovVinculacion.ActualizarEstadoNovedad(NumVinculacion, Origen, DetOrigen, Estado);
        }

        /// <summary>Retorna true si la fecha inicio de ocurrencia y la fecha final de ocurrencia son iguales</summary>
        public bool ValidarFechasOcurrencia(Decimal NumVinculacion, DateTime FechaIniOcurrencia, DateTime FechaFinOcurrencia)
        {
            // Uses a short-lived NovVinculacionBD rather than the instance field, and returns its
            // result unchanged.
            using (NovVinculacionBD novVinculacionBD = new NovVinculacionBD(Motor))
            {
                return novVinculacionBD.ValidarFechasOcurrencia(NumVinculacion, FechaIniOcurrencia, FechaFinOcurrencia);
            }
        }
    }
}
