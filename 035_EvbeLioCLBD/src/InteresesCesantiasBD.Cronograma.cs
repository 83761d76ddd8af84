using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.FM.Modelo;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// The reads and writes that the interest-on-severance processes of EvbeLio.FM.Proceso (AsignarIntCesantiasPrc,
    /// LiquidarIntCesantiasPrc, LiquidarSaldoIntCesantiaPrc, RemoverIntCesantiasPrc) and CesantiasService call:
    /// the assignees of a period (the year of FECHA) by mark or entity, their schedule assignment and removal, the
    /// deceased flag and the beneficiaries, all over BDContextoIntCesantias.
    /// </summary>
    public partial class InteresesCesantiasBD : BaseBD
    {
        #region Selección de asignados del periodo

        /// <summary>
        /// Assignees of the schedule marked to be assigned (ASIGNAR = 'S'), of the period's year and in one of the states.
        /// </summary>
        public List<AsignadoIntCesantias_MFM> SeleccionarAsignadosMarcadosParaAsignar(string codCronogramaTexto, decimal periodo, List<decimal> estados)
        {
            int anio = Convert.ToInt32(periodo);
            return _contexto.AsignadoIntCesantias_MFM.Where(x => x.CODCRONOGRAMA == codCronogramaTexto && x.ASIGNAR == "S"
                && x.FECHA.Year == anio && estados.Contains(x.CODESTADOASIGNADO)).OrderBy(x => x.CODENTIDAD).ThenBy(x => x.CODASIGNADO).ToList();
        }

        /// <summary>
        /// Assignees marked to be liquidated (LIQUIDAR = 'S'), of the period's year and in one of the states.
        /// </summary>
        public List<AsignadoIntCesantias_MFM> SeleccionarAsignadosMarcadosParaLiquidar(decimal periodo, List<decimal> estados)
        {
            int anio = Convert.ToInt32(periodo);
            return _contexto.AsignadoIntCesantias_MFM.Where(x => x.LIQUIDAR == "S" && x.FECHA.Year == anio
                && estados.Contains(x.CODESTADOASIGNADO)).OrderBy(x => x.CODENTIDAD).ThenBy(x => x.CODASIGNADO).ToList();
        }

        /// <summary>
        /// Assignees of the entity, of the period's year and in one of the states.
        /// </summary>
        public List<AsignadoIntCesantias_MFM> SeleccionarAsignadosXEntidad(decimal codEntidad, decimal periodo, List<decimal> estados)
        {
            int anio = Convert.ToInt32(periodo);
            return _contexto.AsignadoIntCesantias_MFM.Where(x => x.CODENTIDAD == codEntidad && x.FECHA.Year == anio
                && estados.Contains(x.CODESTADOASIGNADO)).OrderBy(x => x.CODASIGNADO).ToList();
        }

        #endregion

        #region Asignación y remoción del cronograma

        /// <summary>
        /// Puts the assignee in the schedule: state EnCronograma, the schedule code and the assignment date; the mark is spent.
        /// </summary>
        public void AsignarIntCesantias(decimal codAsignado, string codCronogramaTexto, decimal codEntidad)
        {
            var modelo = SeleccionarAsignado(codEntidad, codAsignado);
            if (modelo == null) return;
            modelo.CODCRONOGRAMA = codCronogramaTexto;
            modelo.CODESTADOASIGNADO = (decimal)EnumEstadoAsignado.EnCronograma;
            modelo.FECHAASIGNACION = DateTime.Now;
            modelo.ASIGNAR = "N";
            modelo.RESPUESTAASIGNACION = null;
            _contexto.SaveChangesNoAudit();
        }

        /// <summary>
        /// Keeps the reason why the assignee could not be put in the schedule.
        /// </summary>
        public void ActualizarAsignadoConError(decimal codEntidad, decimal codAsignado, string respuesta)
        {
            var modelo = SeleccionarAsignado(codEntidad, codAsignado);
            if (modelo == null) return;
            modelo.RESPUESTAASIGNACION = respuesta;
            _contexto.SaveChangesNoAudit();
        }

        /// <summary>
        /// A deceased assignee leaves the schedule it was marked for.
        /// </summary>
        public void EliminarCronogramaAsignadoFallecido(AsignadoIntCesantias_MFM asignado)
        {
            var modelo = SeleccionarAsignado(asignado.CODENTIDAD, asignado.CODASIGNADO);
            if (modelo == null) return;
            modelo.CODCRONOGRAMA = null;
            modelo.ASIGNAR = "N";
            _contexto.SaveChangesNoAudit();
        }

        /// <summary>
        /// Takes the assignee in the schedule (state EnCronograma) out of it, back to Liquidado, as the schedule removal of
        /// FendaNo.BD.FM.CronogramaBD does. The callers give the assignee code alone.
        /// </summary>
        public void RemoverIntCesantias(decimal codAsignado)
        {
            var lista = _contexto.AsignadoIntCesantias_MFM.Where(x => x.CODASIGNADO == codAsignado
                && x.CODESTADOASIGNADO == (decimal)EnumEstadoAsignado.EnCronograma).ToList();
            foreach (var modelo in lista)
            {
                modelo.CODCRONOGRAMA = null;
                modelo.CODESTADOASIGNADO = (decimal)EnumEstadoAsignado.Liquidado;
            }
            _contexto.SaveChangesNoAudit();
        }

        #endregion

        #region Fallecidos y beneficiarios

        /// <summary>
        /// Writes the death date read from the registry (null when it has no record); a date marks the assignee deceased.
        /// </summary>
        public void ActualizarAsignadoFallecidoGalbedex(AsignadoIntCesantias_MFM asignado)
        {
            var modelo = SeleccionarAsignado(asignado.CODENTIDAD, asignado.CODASIGNADO);
            if (modelo == null) return;
            modelo.FECHADEFUNCION = asignado.FECHADEFUNCION;
            if (asignado.FECHADEFUNCION.HasValue)
                modelo.FALLECIDO = "S";
            _contexto.SaveChangesNoAudit();
        }

        /// <summary>
        /// Replaces the beneficiaries of each assignee in the list with the given ones.
        /// </summary>
        public void GuardarBeneficiariosAsginadoIntCes(List<AsignadoIntCesBeneficiario_MFM> lista)
        {
            foreach (var asignado in lista.Select(x => new { x.CODENTIDAD, x.CODASIGNADO }).Distinct())
            {
                var anteriores = _contexto.AsignadoIntCesBeneficiario_MFM.Where(x => x.CODENTIDAD == asignado.CODENTIDAD && x.CODASIGNADO == asignado.CODASIGNADO).ToList();
                _contexto.AsignadoIntCesBeneficiario_MFM.RemoveRange(anteriores);
            }
            _contexto.AsignadoIntCesBeneficiario_MFM.AddRange(lista);
            _contexto.SaveChanges();
        }

        #endregion
    }
}
