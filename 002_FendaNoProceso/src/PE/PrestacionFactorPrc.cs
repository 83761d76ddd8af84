/*
 * Runs the create, read, update and delete steps for factor records by passing each call to a
 * PrestacionFactorBD built from the same Motor. Reads and writes convert between the edit model's
 * CodFactor and Factor properties and the storage entity's CODFACTOR and FACTOR fields.
 */
using FendaNo.BD;
using FendaNo.BD.PE;
using FendaNo.Modelo.PE;
using System;
using System.Threading.Tasks;

namespace FendaNo.Proceso.PE
{
    public class PrestacionFactorPrc : BasePrc
    {
        /// <summary>
        /// Built once in the constructor, so every method of this instance uses the same data
        /// object.
        /// </summary>
        PrestacionFactorBD _prestacionFactorBD;
        public PrestacionFactorPrc(Motor motor) : base(motor)
        {
            _prestacionFactorBD = new PrestacionFactorBD(motor);
        }

        /// <summary>
        /// Fills FiltroLista on the model that was passed in; nothing is returned.
        /// </summary>
        public async Task CargarFiltro(PrestacionFactorFiltro_M modelo)
        {
            modelo.FiltroLista = await _prestacionFactorBD.CargarFiltro(modelo);
        }

        /// <summary>
        /// Runs synchronously; copies the stored row's two fields into a new edit model and sets
        /// its Modo to "U".
        /// </summary>
        public PrestacionFactor_M SeleccionarParaEditar(string codFactor)
        {
            var ConceptoIngresoPE = _prestacionFactorBD.Seleccionar(codFactor);

            PrestacionFactor_M modelo = new PrestacionFactor_M
            {
                CodFactor = ConceptoIngresoPE.CODFACTOR,
                Factor = ConceptoIngresoPE.FACTOR,
                Modo = "U"
            };

            return modelo;
        }

        public async Task Insertar(PrestacionFactor_M modelo)
        {
            // Insertar and Actualizar build the same two-field entity and differ only in the data
            // call.
            PrestacionFactor_MPE prestacionFactor = new PrestacionFactor_MPE
            {
                CODFACTOR = modelo.CodFactor,
                FACTOR = modelo.Factor
            };

            await _prestacionFactorBD.Insertar(prestacionFactor);
        }

        public async Task Actualizar(PrestacionFactor_M modelo)
        {
            PrestacionFactor_MPE prestacionFactor = new PrestacionFactor_MPE
            {
                CODFACTOR = modelo.CodFactor,
                FACTOR = modelo.Factor
            };

            await _prestacionFactorBD.Actualizar(prestacionFactor);
        }

        public async Task Eliminar(string codFactor)
        {
            await _prestacionFactorBD.Eliminar(codFactor);
        }
    }
}
