/*
 * Handles secondary area assignments for an employee linkage on top of DistribucionAreaBD:
 * filtering, reading, inserting after validation, updating and deleting. Each method opens its own
 * DistribucionAreaBD in a using block, so no database object outlives a call. ObtenerAreaPrimaria
 * instead reads the area of the latest existing linkage detail through VinculacionDetPrc.
 */
using System;
using System.Collections.Generic;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.HG.BD;

namespace EvbeLio.PP.Proceso
{
    public class DistribucionAreaPrc : BasePrc
    {
        public DistribucionAreaPrc(Motor MotorBD)
            : base(MotorBD)
        {
        }

        /// <summary>
        /// Returns whatever Filtro produces; the list starts as null only until that call assigns
        /// it.
        /// </summary>
        public List<AreaSecundaria_E> Filtrar(AreaSecundaria_MPP Modelo)
        {
            List<AreaSecundaria_E> List = null;
            using (DistribucionAreaBD DisArea = new DistribucionAreaBD(Motor))
            {
                List = DisArea.Filtro(Modelo);
            }
            return List;

        }

        /// <summary>
        /// Writes without running ValidarModelo, unlike Insertar, and hands back the same instance
        /// it received.
        /// </summary>
        public AreaSecundaria_MPP Actualizar(AreaSecundaria_MPP Modelo)
        {
            using (DistribucionAreaBD DisAreaBD = new DistribucionAreaBD(Motor))
            {
                DisAreaBD.Actualizar(Modelo);
            }
            return Modelo;
        }

        public AreaSecundaria_MPP Seleccionar(AreaSecundaria_MPP Modelo)
        {
            AreaSecundaria_MPP _distribucionArea = null;
            using (DistribucionAreaBD DisAreaBD = new DistribucionAreaBD(Motor))
            {
                _distribucionArea = DisAreaBD.Seleccionar(Modelo);
            }
            // When no stored row matches, the input model is returned instead of null, so callers
            // cannot detect "not found" by a null check.
            return _distribucionArea == null ? Modelo : _distribucionArea;
        }

        public void Insertar(Modelo.AreaSecundaria_MPP Model)
        {
            ValidarModelo(Model);

            using (DistribucionAreaBD Dis = new DistribucionAreaBD(Motor))
            {
                Dis.Insertar(Model);
            }
        }

        /// <summary>
        /// Validacion.Validar runs after each rule, so the rules are applied in a fixed order:
        /// employee, area, percentage, start date, end date, then date order.
        /// </summary>
        private void ValidarModelo(AreaSecundaria_MPP Modelo)
        {
            if (Modelo.NUMVINCULACION == 0)
                Validacion.AgregarNoValido("Debe seleccionar un empleado", EVROLIN.HG.Comun.ExcepcionTipo.Error, null);

            Validacion.Validar();

            if (Modelo.CODAREA.ToString().Trim() == String.Empty)
                Validacion.AgregarNoValido("Debe seleccionar una area", EVROLIN.HG.Comun.ExcepcionTipo.Error, null);

            Validacion.Validar();
            if (Modelo.PORCENTAJE == 0)
                Validacion.AgregarRequerido("Debe ingresar un porcentaje", EVROLIN.HG.Comun.ExcepcionTipo.Error, null);

            Validacion.Validar();

           

            if (Modelo.FECHAINI == DateTime.MinValue)
                Validacion.AgregarRequerido("La fecha inicial es requerida", EVROLIN.HG.Comun.ExcepcionTipo.Error, null);
            Validacion.Validar();

            if (Modelo.FECHAFIN == DateTime.MinValue)
                Validacion.AgregarRequerido("La fecha final es requerida", EVROLIN.HG.Comun.ExcepcionTipo.Error, null);

            Validacion.Validar();
            if (Modelo.FECHAINI != DateTime.MinValue && Modelo.FECHAFIN != DateTime.MinValue)
            {
                // Only an end date strictly before the start is rejected, so a range starting and
                // ending on the same day is accepted.
                if (Modelo.FECHAFIN < Modelo.FECHAINI)
                {
                    Validacion.AgregarNoValido("La fecha final debe ser mayor a la fecha inicial", EVROLIN.HG.Comun.ExcepcionTipo.Error, null);
                }
                Validacion.Validar();
            }


        }

        /// <summary>
        /// Returns the area code of the last existing linkage detail as text, or "" if the lookup
        /// leaves it unassigned.
        /// </summary>
        public string ObtenerAreaPrimaria(decimal numVinculacion)
        {
            string codigoArea = "";
            using (VinculacionDetPrc VincPrc = new VinculacionDetPrc(Motor))
            {
                VinculacionDet_MPP VinculacionDet = VincPrc.SeleccionarUltimaVincDetExistente(numVinculacion);
               
                    codigoArea = VinculacionDet.CODAREA.ToString();
            }


            return codigoArea;
        }

        /// <summary>
        /// Re-reads the row first: returns false without deleting when it is absent; otherwise it
        /// deletes the stored row, not the caller's instance.
        /// </summary>
        public bool Eliminar(AreaSecundaria_MPP Modelo)
        {
            using (var distribucionArea = new DistribucionAreaBD(Motor))
            {
                Modelo = distribucionArea.Seleccionar(Modelo);
                if (Modelo == null)
                    return false;

                distribucionArea.Eliminar(Modelo);
                return true;
            }
        }

    }

}
