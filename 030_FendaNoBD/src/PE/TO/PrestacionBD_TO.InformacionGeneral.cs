using System;
using System.Linq;
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using FendaNo.Modelo.Pensionado;

namespace FendaNo.BD.PE.TO
{
    /// <summary>
    /// Encabezado de la pensión, su empleado y el tipo de pensión del pensionado que llama el proceso TO PrestacionPrc, con
    /// la lógica de sus homónimas de EvbeLio.PE.BD.PrestacionBD; el empleado se lee de la base de la entidad (cadenaConexion).
    /// </summary>
    public partial class PrestacionBD_TO
    {
        public InformacionGeneralPension_TO CargarInformacionGeneral(decimal codPrestacion)
        {
            return (from p in _peContexto.Prestacion_MPE
                    join pp in _peContexto.PrestacionPension_MPE on p.CODPRESTACION equals pp.CODPRESTACION
                    join tt in _peContexto.TipoTramitePension_MPE on pp.CODTIPOTRAMITEPENSION equals tt.CODTIPOTRAMITEPENSION into tramites
                    from tt in tramites.DefaultIfEmpty()
                    join ep in _peContexto.EstadoPrestacionPension_MPE on pp.CODESTADOPRESTACIONPENSION equals ep.CODESTADOPRESTACIONPENSION into estados
                    from ep in estados.DefaultIfEmpty()
                    where p.CODPRESTACION == codPrestacion
                    select new InformacionGeneralPension_TO
                    {
                        TipoTramite = tt.TIPOTRAMITEPENSION,
                        Fecha = pp.FECHASOLICITUD,
                        Estado = ep.ESTADOPRESTACIONPENSION,
                        FechaRadicado = pp.FECHARADICADO,
                        NumeroRadicado = pp.NUMERORADICADO,
                        CodEstado = pp.CODESTADOPRESTACIONPENSION,
                        RadicadoPorOficio = p.RADICADOPOROFICIO
                    }).FirstOrDefault();
        }

        /// <summary>
        /// Empleado de la prestación (de la base de la entidad) con las semanas y días cotizados de su pensión; null cuando
        /// la prestación o el empleado no están. La edad son los años cumplidos a hoy.
        /// </summary>
        public EmpleadoPrestacion_TO SeleccionarEmpleadoPrestacion(decimal codPrestacion, string cadenaConexion)
        {
            var prestacion = _peContexto.Prestacion_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (prestacion == null)
                return null;
            var pension = _peContexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);

            using (var contexto = new FMParticularContexto(cadenaConexion, Motor.Settings))
            {
                var empleado = contexto.Empleado_MPP.FirstOrDefault(x => x.CODEMPLEADO == prestacion.CODEMPLEADO);
                if (empleado == null)
                    return null;

                var hoy = DateTime.Today;
                var edad = hoy.Year - empleado.FECHANACIMIENTO.Year;
                if (empleado.FECHANACIMIENTO.Date > hoy.AddYears(-edad)) edad--;

                return new EmpleadoPrestacion_TO
                {
                    CODEMPLEADO = empleado.CODEMPLEADO,
                    NOMBRE1 = empleado.NOMBRE1,
                    NOMBRE2 = empleado.NOMBRE2,
                    APELLIDO1 = empleado.APELLIDO1,
                    APELLIDO2 = empleado.APELLIDO2,
                    APELLIDOS = ((empleado.APELLIDO1 ?? "") + " " + (empleado.APELLIDO2 ?? "")).Trim(),
                    TIPODOCUMENTO = _peContexto.TipoDocumento_MPP.Where(x => x.CODTIPODOCUMENTO == empleado.CODTIPODOCUMENTO).Select(x => x.TIPODOCUMENTO).FirstOrDefault(),
                    DIRECCION = empleado.DIRECCION,
                    TELEFONO = empleado.TELEFONO,
                    NUMDOCUMENTO = empleado.NUMDOCUMENTO,
                    CODCIUDADRESIDENCIA = empleado.CODCIUDADRESIDENCIA,
                    EMAIL = empleado.EMAIL,
                    MOVIL = empleado.MOVIL,
                    CODTIPODOCUMENTO = empleado.CODTIPODOCUMENTO,
                    EDAD = edad,
                    FECHANACIMIENTO = empleado.FECHANACIMIENTO,
                    SEMANASCOTIZADAS = pension?.SEMANASCOTIZADAS ?? 0,
                    DIASCOTIZADOS = pension?.DIASCOTIZADOS
                };
            }
        }

        /// <summary>
        /// Tipo de pensión del pensionado con ese documento (el de su última vinculación); null cuando no es pensionado.
        /// </summary>
        public Pensionado_MPP ObtenerPensionPensionado(decimal codTipoDocumento, string numDocumento)
        {
            var codPensionTipo = (from pe in Motor.PensionadoContexto.Pensionado_MPP
                                  join e in Motor.PensionadoContexto.Empleado_MPP on pe.CODEMPLEADO equals e.CODEMPLEADO
                                  where e.CODTIPODOCUMENTO == codTipoDocumento && e.NUMDOCUMENTO == numDocumento
                                  orderby pe.NUMVINCULACION descending
                                  select (decimal?)pe.CODPENSIONTIPO).FirstOrDefault();
            return codPensionTipo == null ? null : new Pensionado_MPP { CODPENSIONTIPO = codPensionTipo.Value };
        }
    }
}
