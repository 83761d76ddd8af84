using FendaNo.BD;
using FendaNo.BD.PE;
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using System;
using System.Threading.Tasks;

namespace FendaNo.Proceso.PE
{
    /// <summary>
    /// Moves DTF rate records between the form model and the TasaDTFBD row for listing, editing,
    /// inserting, updating and deleting, mapping fields one to one.
    /// </summary>
    public class TasaDTFPrc : BasePrc
    {
        private TasaDTFBD _tasaDTFBD;

        public TasaDTFPrc(Motor motor) : base(motor)
        {
            _tasaDTFBD = new TasaDTFBD(motor);
        }

        /// <summary>
        /// Writes the result into the filter object passed in.
        /// </summary>
        public void CargarFiltro(TasaDTFFiltro_M modelo)
        {
            modelo.FiltroLista = _tasaDTFBD.CargarFiltro(modelo);
        }

        /// <summary>
        /// The parameter is the key of the DTF row. The result carries a text copy of the rate and
        /// Modo "U" to mark an edit.
        /// </summary>
        public TasaDTF_M SeleccionarParaEditar(decimal codFactor)
        {
            TasaDTF_MPE tasaDTF = _tasaDTFBD.Seleccionar(codFactor);
            var modelo = new TasaDTF_M
            {
                CodTasaDTF = tasaDTF.CODTASADTF,
                FechaInicio = tasaDTF.FECHAINI,
                FechaFin = tasaDTF.FECHAFIN,
                Tasa = tasaDTF.TASA,
                TasaString = tasaDTF.TASA.ToString(),
                Modo = "U"
            };
            return modelo;
        }

        /// <summary>
        /// Inserts without a key; only the dates and the rate are sent.
        /// </summary>
        public async Task Insertar(TasaDTF_M modelo)
        {
            var tasa = new TasaDTF_MPE
            {
                FECHAINI = modelo.FechaInicio,
                FECHAFIN = modelo.FechaFin,
                TASA = modelo.Tasa,
            };
            await _tasaDTFBD.Insertar(tasa);
        }

        /// <summary>
        /// The key from the model selects which row is updated.
        /// </summary>
        public async Task Actualizar(TasaDTF_M modelo)
        {
            var tasa = new TasaDTF_MPE
            {
                CODTASADTF = modelo.CodTasaDTF,
                FECHAINI = modelo.FechaInicio,
                FECHAFIN = modelo.FechaFin,
                TASA = modelo.Tasa,
            };
            await _tasaDTFBD.Actualizar(tasa);
        }

        public async Task Eliminar(decimal codFactor)
        {
            await _tasaDTFBD.Eliminar(codFactor);
        }
    }
}
