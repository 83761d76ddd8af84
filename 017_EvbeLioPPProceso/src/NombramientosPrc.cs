/*
 * Passes employee, vinculación and administrative-act queries and updates through to
 * NombramientosBD. Each method opens a NombramientosBD on the shared Motor and makes one call. The
 * using block disposes it after that call, whether the call returns or throws. ValidarFormulario
 * is the only method that applies rules of its own, and the two list methods add a
 * "Seleccionar..." entry with code 0 to the data layer's list.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;

namespace EvbeLio.PP.Proceso
{
    public class NombramientosPrc : BasePrc
    {
        private readonly Motor _motor;

        public NombramientosPrc(Motor MotorPrc) : base(MotorPrc)
        {
            _motor = MotorPrc;
        }

        public bool ExisteEmpleado(decimal CodEmpleado)
        {
            using (NombramientosBD objBD = new NombramientosBD(Motor))
            {
                return objBD.ExisteEmpleado(CodEmpleado);
            }
        }

        /// <summary>
        /// Returns the data layer's string for the code unchanged; no existence check is made
        /// first, since ExisteEmpleado is a separate call.
        /// </summary>
        public string ObtenerEmpleado(decimal CodEmpleado)
        {
            using (NombramientosBD objBD = new NombramientosBD(Motor))
            {
                return objBD.ObtenerEmpleado(CodEmpleado);
            }
        }

        public void ActualizarNombramiento(Vinculacion_MPP Modelo)
        {
            using (NombramientosBD objBD = new NombramientosBD(Motor))
            {
                objBD.ActualizarNombramiento(Modelo);
            }
        }

        public void ActualizarNombramientoDet(VinculacionDet_MPP Modelo)
        {
            using (NombramientosBD objBD = new NombramientosBD(Motor))
            {
                objBD.ActualizarNombramientoDet(Modelo);
            }
        }

        public DatosOcurrenciaE ObtenerDatosCargoDepOcurrencia(string CodOcurrencia)
        {
            using (NombramientosBD objBD = new NombramientosBD(Motor))
            {
                return objBD.ObtenerDatoOcurrencia(CodOcurrencia);
            }
        }

        public List<Vinculacion_MPP> ObtenerVinculaciones(ActualizarNombramiento_E Modelo)
        {
            using (NombramientosBD objBD = new NombramientosBD(Motor))
            {
                return objBD.ObtenerDatosVinculacion(Modelo);
            }
        }

        /// <summary>
        /// Both the filter model and one Vinculacion_MPP row are forwarded, and the detail comes
        /// back as the data layer returns it.
        /// </summary>
        public VinculacionDet_MPP ObtenerVinculacionDet(ActualizarNombramiento_E Model, Vinculacion_MPP Modelo)
        {
            using (NombramientosBD objBD = new NombramientosBD(Motor))
            {
                return objBD.ObtenerVinculacionDet(Model, Modelo);
            }
        }

        /// <summary>
        /// Rules are checked in order and the first failure throws. The previous act number must
        /// not be blank and the previous act date must differ from default(DateTime). The new act
        /// type must be non-zero, the new act number must not be blank and the new act date must be
        /// set.
        /// </summary>
        public void ValidarFormulario(ActualizarNombramiento_E Modelo)
        {
            if (String.IsNullOrWhiteSpace(Modelo.CODACTOADMINNUMEROANTERIOR))
                throw new ApplicationException("El Acto Administrativo Numero Actual NO es valido");
            if (Modelo.FECHAACTOADMINANTERIOR == default(DateTime))
                throw new ApplicationException("La Fecha Acto Administrativo Actual NO es valida");

            if (Modelo.CODACTOADMINTIPONUEVO.Equals(decimal.Zero))
                throw new ApplicationException("El Nuevo Acto Administrativo Seleccionado NO es valido");
            if (String.IsNullOrWhiteSpace(Modelo.CODACTOADMINNUMERONUEVO))
                throw new ApplicationException("El Nuevo Acto Administrativo Numero NO es valido");
            if (Modelo.FECHAACTOADMINNUEVO == default(DateTime))
                throw new ApplicationException("La Nueva Fecha Acto Administrativo NO es valida");
        }

        /// <summary>
        /// The placeholder is appended after the database rows, so it appears last. Its code 0 is
        /// the value ValidarFormulario rejects for CODACTOADMINTIPONUEVO. The empty list created
        /// first is replaced by the data layer's list.
        /// </summary>
        public List<ActoAdministrativo_MTH> ListaActo()
        {
            var ActAL = new List<ActoAdministrativo_MTH>();
            var ActA = new ActoAdministrativo_MTH();

            ActA.CODACTOADMINISTRATIVO = 0;
            ActA.ACTOADMINISTRATIVO = "Seleccionar...";

            using (NombramientosBD objBD = new NombramientosBD(Motor))
            {
                ActAL = objBD.ListaActo();
                ActAL.Add(ActA);

                return ActAL;
            }
        }

        /// <summary>
        /// Same pattern as ListaActo: the data layer's rows first, then a "Seleccionar..." entry
        /// with CODNIVELCONTRATACION 0 at the end.
        /// </summary>
        public List<NivelContratacion_MPP> ListaNivelContratacion()
        {
            var ActAL = new List<NivelContratacion_MPP>();
            var ActA = new NivelContratacion_MPP();

            ActA.CODNIVELCONTRATACION = 0;
            ActA.NIVELCONTRATACION = "Seleccionar...";

            using (NombramientosBD objBD = new NombramientosBD(Motor))
            {
                ActAL = objBD.ListaNivelContratacion();
                ActAL.Add(ActA);

                return ActAL;
            }
        }
    }
}
