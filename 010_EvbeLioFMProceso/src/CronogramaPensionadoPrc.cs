/*
 * Wraps a CronogramaPensionadoBD built on the caller's motor and passes each call straight to it.
 * The two load methods return selectable items for a nomina, process and bank code, and the assign
 * and remove methods act on one selected item. The data object is created once per instance, and
 * disposing this instance disposes it.
 */
using CronogramaItemSeleccionado_M = FendaNo.Modelo.Pensionado.CronogramaItemSeleccionado_M;
namespace EvbeLio.FM.Proceso
{
    using EVROLIN.HG.Proceso;
    using EvbeLio.FM.BD;
    using EvbeLio.FM.Modelo;
    using System.Collections.Generic;

    public class CronogramaPensionadoPrc : BasePrc
    {
        /// <summary>
        /// Owned by this instance; it is created in the constructor and released only through
        /// Dispose.
        /// </summary>
        private CronogramaPensionadoBD _cronogramaPensionadoBD;

        public CronogramaPensionadoPrc(EVROLIN.HG.BD.Motor motor) : base(motor)
        {
            _cronogramaPensionadoBD = new CronogramaPensionadoBD(this.Motor);
        }

        /// <summary>
        /// The data object is disposed only on explicit disposal, but the field is cleared in both
        /// paths, so no call may follow disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _cronogramaPensionadoBD.Dispose();
            }

            _cronogramaPensionadoBD = null;

            base.Dispose(disposing);
        }

        public List<CronogramaItemSeleccionado_M> CargarParaAsignarCronogramaAPensionado(string codNomina, decimal codProceso, decimal codBanco)
        {
            return _cronogramaPensionadoBD.CargarParaAsignarCronogramaAPensionado(codNomina, codProceso, codBanco);
        }

        /// <summary>
        /// The schedule text is passed unchanged to the data layer together with the selected item.
        /// </summary>
        public void AsignarCronogramaAPensionado(CronogramaItemSeleccionado_M cronogramaItemSeleccionado, string codCronogramaTexto)
        {
            _cronogramaPensionadoBD.AsignarCronogramaAPensionado(cronogramaItemSeleccionado, codCronogramaTexto);
        }

        public List<CronogramaItemSeleccionado_M> CargarParaRemoverCronogramaAPensionado(string codNomina, decimal codProceso, decimal codBanco)
        {
            return _cronogramaPensionadoBD.CargarParaRemoverCronogramaAPensionado(codNomina, codProceso, codBanco);
        }

        public void RemoverCronogramaAPensionado(CronogramaItemSeleccionado_M cronogramaItemSeleccionado)
        {
            _cronogramaPensionadoBD.RemoverCronogramaAPensionado(cronogramaItemSeleccionado);
        }
    }
}
