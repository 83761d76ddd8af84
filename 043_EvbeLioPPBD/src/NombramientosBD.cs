using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;

using EVROLIN.HG.BD;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Consultas de los nombramientos (017 NombramientosPrc, TrasladoEmpleadoPrc; 055 NombramientosController y
    /// GestionNovedadesController): empleado, ocurrencia del cargo, vinculaciones y detalles con un acto administrativo,
    /// cambio del acto del nombramiento, listas de actos y de niveles de contratación.
    /// </summary>
    public class NombramientosBD : BaseBD
    {
        public NombramientosBD(Motor MotorBD)
            : base(MotorBD)
        {
        }

        #region Consultar

        public bool ExisteEmpleado(decimal CodEmpleado)
        {
            using (BDContextoNombramientos contexto = new BDContextoNombramientos(Motor))
            {
                return contexto.Empleado_MPP.Any(x => x.CODEMPLEADO == CodEmpleado);
            }
        }

        /// <summary>El nombre del empleado (EMPLEADO_VIPP); null si no existe.</summary>
        public string ObtenerEmpleado(decimal CodEmpleado)
        {
            using (BDContextoNombramientos contexto = new BDContextoNombramientos(Motor))
            {
                return contexto.Empleado_MVPP.Where(x => x.CODEMPLEADO == CodEmpleado).Select(x => x.EMPLEADO).FirstOrDefault();
            }
        }

        /// <summary>Dependencia, cargo y nivel que dicta de la ocurrencia; null si no existe.</summary>
        public DatosOcurrenciaE ObtenerDatoOcurrencia(string CodOcurrencia)
        {
            decimal codOcurrencia = decimal.Parse(CodOcurrencia);
            using (BDContextoNombramientos contexto = new BDContextoNombramientos(Motor))
            {
                return contexto.CargoDepOcurrencia_MEO.Where(x => x.CODOCURRENCIA == codOcurrencia)
                    .Select(x => new DatosOcurrenciaE
                    {
                        CODDEPENDENCIA = x.CODDEPENDENCIA,
                        CODCARGOEMPRESA = x.CODCARGOEMPRESA,
                        CODNIVELDICTA = x.CODNIVELDICTA
                    }).FirstOrDefault();
            }
        }

        /// <summary>Las vinculaciones nombradas con el acto administrativo anterior del modelo (tipo, número y fecha).</summary>
        public List<Vinculacion_MPP> ObtenerDatosVinculacion(ActualizarNombramiento_E Modelo)
        {
            using (BDContextoNombramientos contexto = new BDContextoNombramientos(Motor))
            {
                return contexto.Vinculacion_MPP.AsNoTracking().Where(x => x.NOMBRAMIENTOCODACTOADMIN == Modelo.CODACTOADMINTIPOANTERIOR
                    && x.NOMBRAMIENTONUMERO == Modelo.CODACTOADMINNUMEROANTERIOR
                    && x.NOMBRAMIENTOFECHA == Modelo.FECHAACTOADMINANTERIOR).ToList();
            }
        }

        /// <summary>
        /// El detalle más reciente de la vinculación con el acto administrativo anterior del modelo; null si no tiene.
        /// Sin seguimiento: el contexto tiene VINCULACIONDET_TPP con llave NUMVINCULACION sola.
        /// </summary>
        public VinculacionDet_MPP ObtenerVinculacionDet(ActualizarNombramiento_E Model, Vinculacion_MPP Modelo)
        {
            using (BDContextoNombramientos contexto = new BDContextoNombramientos(Motor))
            {
                return contexto.VinculacionDet_MPP.AsNoTracking().Where(x => x.NUMVINCULACION == Modelo.NUMVINCULACION
                    && x.CODACTOADMINISTRATIVO == Model.CODACTOADMINTIPOANTERIOR
                    && x.NUMEROACTOADMINISTRATIVO == Model.CODACTOADMINNUMEROANTERIOR
                    && x.FECHAACTOADMINISTRATIVO == Model.FECHAACTOADMINANTERIOR)
                    .OrderByDescending(x => x.FECHAINI).FirstOrDefault();
            }
        }

        public List<ActoAdministrativo_MTH> ListaActo()
        {
            using (BDContextoNombramientos contexto = new BDContextoNombramientos(Motor))
            {
                return contexto.ActoAdministrativo_MTH.OrderBy(x => x.ACTOADMINISTRATIVO).ToList();
            }
        }

        public List<NivelContratacion_MPP> ListaNivelContratacion()
        {
            using (BDContextoNombramientos contexto = new BDContextoNombramientos(Motor))
            {
                return contexto.NivelContratacion_MPP.OrderBy(x => x.NIVELCONTRATACION).ToList();
            }
        }

        #endregion

        #region Actualizar

        /// <summary>El acto administrativo del nombramiento de la vinculación (tipo, fecha y número).</summary>
        public void ActualizarNombramiento(Vinculacion_MPP Modelo)
        {
            IDbConnection cnConsulta = Motor.CrearConnection();
            IDbCommand dcConsulta = Motor.CrearCommand(cnConsulta);

            dcConsulta.CommandText = "Update Vinculacion_TPP Set NombramientoCodActoAdmin=" + Motor.CrearParam(dcConsulta, "CodActo") + ", NombramientoFecha=" + Motor.CrearParam(dcConsulta, "Fecha") + ", NombramientoNumero=" + Motor.CrearParam(dcConsulta, "Numero") + " Where NumVinculacion=" + Motor.CrearParam(dcConsulta, "NumVinculacion");

            Motor.ValorParam(dcConsulta, "CodActo", Modelo.NOMBRAMIENTOCODACTOADMIN);
            Motor.ValorParam(dcConsulta, "Fecha", Modelo.NOMBRAMIENTOFECHA);
            Motor.ValorParam(dcConsulta, "Numero", Modelo.NOMBRAMIENTONUMERO);
            Motor.ValorParam(dcConsulta, "NumVinculacion", Modelo.NUMVINCULACION);

            Motor.EjecutarNoQuery(dcConsulta);

            dcConsulta.Dispose();
            cnConsulta.Dispose();
        }

        /// <summary>El acto administrativo del detalle de la vinculación (tipo, fecha y número).</summary>
        public void ActualizarNombramientoDet(VinculacionDet_MPP Modelo)
        {
            IDbConnection cnConsulta = Motor.CrearConnection();
            IDbCommand dcConsulta = Motor.CrearCommand(cnConsulta);

            dcConsulta.CommandText = "Update VinculacionDet_TPP Set CodActoAdministrativo=" + Motor.CrearParam(dcConsulta, "CodActo") + ", FechaActoAdministrativo=" + Motor.CrearParam(dcConsulta, "Fecha") + ", NumeroActoAdministrativo=" + Motor.CrearParam(dcConsulta, "Numero") + " Where NumVinculacion=" + Motor.CrearParam(dcConsulta, "NumVinculacion") + " And VinculacionDet=" + Motor.CrearParam(dcConsulta, "VinculacionDet");

            Motor.ValorParam(dcConsulta, "CodActo", Modelo.CODACTOADMINISTRATIVO);
            Motor.ValorParam(dcConsulta, "Fecha", Modelo.FECHAACTOADMINISTRATIVO);
            Motor.ValorParam(dcConsulta, "Numero", Modelo.NUMEROACTOADMINISTRATIVO);
            Motor.ValorParam(dcConsulta, "NumVinculacion", Modelo.NUMVINCULACION);
            Motor.ValorParam(dcConsulta, "VinculacionDet", Modelo.VINCULACIONDET);

            Motor.EjecutarNoQuery(dcConsulta);

            dcConsulta.Dispose();
            cnConsulta.Dispose();
        }

        #endregion
    }
}
