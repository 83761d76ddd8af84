/*
 * Gives access to the pensioner context through an explicit transaction kept in a field, employee
 * code lookups, raw SQL execution and reading the PasoAPensionadoTabla_MPP rows. Callers start the
 * transaction, run their work, then confirm or cancel it. Both of those end the transaction and
 * clear the field so a later start opens a fresh one, and with no open transaction they do
 * nothing.
 */
using FendaNo.BD.Contexto.TO;
using FendaNo.Modelo.PE.TO;
using FendaNo.Modelo.PP.TO;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.BD.PE.TO
{
    public class PasoANominaPensionadoBD_TO : BaseBD
    {
        #region Atributos

        private PensionadoContexto_TO _pensionadoContexto;
        #endregion

        #region Atributos No Persistentes

        private Microsoft.EntityFrameworkCore.Storage.IDbContextTransaction _transactionPensionado;

        #endregion

        #region Constructores

        public PasoANominaPensionadoBD_TO(Motor motor) : base(motor)
        {
            _pensionadoContexto = motor.PensionadoContexto_TO;
        }

        #endregion

        #region Transacciones
        public void IniciarTransaccionPensionadoContexto()
        {
            _transactionPensionado = _pensionadoContexto.Database.BeginTransaction();
        }

        public void ConfirmarTransaccionPensionadoContexto()
        {
            _transactionPensionado?.Commit();
            _transactionPensionado?.Dispose();
            _transactionPensionado = null;
        }

        public void CancelarTransaccionPensionadoContexto()
        {
            _transactionPensionado?.Rollback();
            _transactionPensionado?.Dispose();
            _transactionPensionado = null;
        }
        #endregion

        #region Métodos Públicos

        public decimal ObtenerCodEmpleadoMax() {
            // Casting to decimal? makes Max return null on an empty table instead of throwing, so
            // an empty table yields 0.
            var maxCod = _pensionadoContexto.Empleado_MPP.Max(e => (decimal?)e.CODEMPLEADO) ?? 0;
            return maxCod;
        }

        public decimal? ObtenerCodEmpleado(decimal codTipoDocumento, string numDocumento) {
            // If several employees share the document type and number, the first one returned is
            // used.
            var empleado = _pensionadoContexto.Empleado_MPP.FirstOrDefault(e => e.CODTIPODOCUMENTO == codTipoDocumento && e.NUMDOCUMENTO == numDocumento);

            if (empleado != null)
                return empleado.CODEMPLEADO;
            else
                return null;
        }

        public void EjecutarQuery(string query)
        {
            // The SQL runs through this context, so it takes part in the transaction opened above
            // when one is active.
            _pensionadoContexto.Database.ExecuteSqlRaw(query);
        }

        public List<PasoAPensionadoTabla_MPP_TO> SeleccionarPasoAPensionadoTablaLista()
        {
            return _pensionadoContexto.PasoAPensionadoTabla_MPP.ToList();
        }

        #endregion
    }
}
