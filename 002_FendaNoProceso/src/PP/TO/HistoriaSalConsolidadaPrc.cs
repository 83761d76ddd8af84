using System.Collections.Generic;
using FendaNo.BD.PP.TO;
using FendaNo.Modelo.Particular.PE;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PP.TO;

namespace FendaNo.Proceso.PP.TO
{
    /// <summary>
    /// Proceso del maestro de historia salarial consolidada.
    /// </summary>
    public class HistoriaSalConsolidadaPrc : BasePrc
    {
        private HistoriaSalConsolidadaBD_TO _historiaSalConsolidadaBD;
        public HistoriaSalConsolidadaPrc(BD.Motor MotorBD) : base(MotorBD)
        {
            _historiaSalConsolidadaBD = new HistoriaSalConsolidadaBD_TO(Motor);
        }

        /// <summary>
        /// Elimina un historialaboralconsolidada
        /// </summary>
        public void Eliminar(decimal codEmpleado, List<decimal> estadosExcluir = null)
        {
            // Removes all consolidated salary rows of the employee except those left out through
            // estadosExcluir.
            _historiaSalConsolidadaBD.Eliminar(codEmpleado, estadosExcluir);
        }

        /// <summary>
        /// Selecciona la lista de los historialaboralconsolidada
        /// </summary>
        public List<HistoriaSalConsolidada_MPP> SeleccionarListaXEmpleado(decimal codEmpleado)
        {
            return _historiaSalConsolidadaBD.SeleccionarListaXEmpleado(codEmpleado);
        }

        /// <summary>
        /// Inserta un historialaboralconsolidada
        /// </summary>
        public void Insertar(HistoriaSalarial_MPE modelo, EnumEstadoHistoriaSal_TO estadoHistoria, decimal codEmpleado)
        {
            // The employee comes from the codEmpleado argument, not from the source model.
            // NUMVINCULACION is always 0 here, unlike the labor history, which copies it. Only
            // BASICO is defaulted to 0; the other fields keep their source values.
            HistoriaSalConsolidada_MPP historia = new HistoriaSalConsolidada_MPP()
            {
                CODENTIDAD = modelo.CODENTIDAD,
                CODEMPLEADO = codEmpleado,
                FECHAINI = modelo.FECHAINI,
                FECHAFIN = modelo.FECHAFIN,
                NUMVINCULACION = 0,
                GRADO = modelo.GRADO,
                CODCONCEPTO = modelo.CODCONCEPTO,
                CONCEPTO = modelo.CONCEPTO,
                VALOR = modelo.VALOR,
                BASICO = modelo.BASICO.GetValueOrDefault(),
                TIPOCONCEPTO = modelo.TIPOCONCEPTO,
                TIPO = modelo.TIPO,
                CODESTADOHISTORIASAL = (decimal)estadoHistoria,
            };

            // The row state is the enum value cast to decimal, so its values must equal the stored
            // salary history state codes.
            _historiaSalConsolidadaBD.Insertar(historia);
        }

        /// <summary>
        /// Actualiza la historia consolidada con la información consultada desde galbedex
        /// </summary>
        public void Actualizar(HistoriaSalarial_MPE modelo, decimal codHistoriaSalConsolidada, decimal codEmpleado)
        {
            _historiaSalConsolidadaBD.Actualizar(modelo, codHistoriaSalConsolidada, codEmpleado);
        }

        /// <summary>
        /// Selecciona la lista de los estados disponibles del resultado por tipo de documento
        /// </summary>
        public List<EstadoHistoriaSal_MPP> SeleccionarEstadoLista()
        {
            return _historiaSalConsolidadaBD.SeleccionarEstadoLista();
        }
    }
}
