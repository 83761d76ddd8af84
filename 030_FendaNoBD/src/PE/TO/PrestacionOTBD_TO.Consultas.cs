/*
 * Reads an OT case's header, its configuration rows by type pair, its representative and ruling,
 * whether a request is still open, its process history and its employee data. Case data come from
 * the PrestacionOT_VPE view and the tables of the PE context held in _peContexto, which each of
 * these methods uses. Of these methods, only SeleccionarEmpleadoOT opens a second context. It
 * opens it on the entity database from cadenaConexion, reads the employee and the residence city
 * from it, and disposes it before returning. None of these methods writes. The lookups return
 * null, false or an empty list when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;

namespace FendaNo.BD.PE.TO
{
    /// <summary>
    /// Consultas de la prestación OT que llama el proceso TO PrestacionOTPrc, con la lógica de sus homónimas de
    /// EvbeLio.PE.BD.PrestacionOTBD sobre el contexto PE; el empleado se lee de la base de la entidad (cadenaConexion).
    /// </summary>
    public partial class PrestacionOTBD_TO
    {
        /// <summary>
        /// Encabezado de la prestación OT: trámite, fechas, estado, radicado y tipos; una prestación sin fila de estado queda
        /// con el estado vacío.
        /// </summary>
        public InformacionGeneralOT_TO CargarInformacionGeneral(decimal codPrestacion)
        {
            // The join to Prestacion_MPE is inner, so a case that is in the view but has no
            // Prestacion_MPE row gives null. If a join multiplies rows, FirstOrDefault takes one
            // with no order fixed.
            return (from v in _peContexto.PrestacionOT_VPE
                    join p in _peContexto.Prestacion_MPE on v.CODPRESTACION equals p.CODPRESTACION
                    join e in _peContexto.EstadoPrestacionOT_MPE on v.CODESTADOPRESTACION equals e.CODESTADOPRESTACION into estados
                    from e in estados.DefaultIfEmpty()
                    where v.CODPRESTACION == codPrestacion
                    select new InformacionGeneralOT_TO
                    {
                        // Every field except RadicadoPorOficio comes from the view row.
                        TipoTramite = v.TIPOTRAMITE,
                        Fecha = v.FECHASOLICITUD,
                        Estado = e.ESTADOPRESTACION,
                        FechaRadicado = v.FECHARADICADO,
                        NumeroRadicado = v.NUMERORADICADO,
                        Prestacion = v.PRESTACION,
                        TipoPrestacion = v.TIPOPRESTACION,
                        CodEstado = v.CODESTADOPRESTACION,
                        RadicadoPorOficio = p.RADICADOPOROFICIO
                    }).FirstOrDefault();
        }

        /// <summary>
        /// Null when the type pair has no row.
        /// </summary>
        public TipoOTXTipoTramite_MPE SeleccionarTipoOTXTipoTramite(decimal codTipoPrestacion, decimal codTipoTramite)
        {
            // If several rows share the type pair, one is returned with no order fixed.
            return _peContexto.TipoOTXTipoTramite_MPE.FirstOrDefault(x => x.CODTIPOPRESTACION == codTipoPrestacion && x.CODTIPOTRAMITE == codTipoTramite);
        }

        /// <summary>
        /// Representative of the case, or null when it has none. If it has several, one is taken
        /// with no order fixed.
        /// </summary>
        public PrestacionOTRepresenta_MPE SeleccionarRepresentante(decimal codPrestacion)
        {
            return _peContexto.PrestacionOTRepresenta_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// Control row for the type and procedure pair, or null when the pair has none.
        /// </summary>
        public PrestacionOTCtrl_MPE ObtenerCtrlOT(decimal codTipoPrestacion, decimal codTipoTramite)
        {
            return _peContexto.PrestacionOTCtrl_MPE.FirstOrDefault(x => x.CODTIPOPRESTACION == codTipoPrestacion && x.CODTIPOTRAMITE == codTipoTramite);
        }

        /// <summary>
        /// Ruling recorded for the case, or null when there is none.
        /// </summary>
        public PrestacionOTFallo_MPE SeleccionarFalloOT(decimal codPrestacion)
        {
            return _peContexto.PrestacionOTFallo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// Una solicitud del empleado del mismo tipo padre, tipo y trámite en un estado que no es final.
        /// </summary>
        public bool ExisteSolicitudPrestacionEnCurso(decimal codEmpleado, decimal codTipoPrestacionPadre, decimal codTipoPrestacion, decimal codTipoTramite)
        {
            // The join to EstadoPrestacionOT_MPE is inner, so a case whose state has no row there
            // is never counted. For example, an employee with one matching case flagged "S" and
            // another flagged "N" gets true.
            return (from p in _peContexto.PrestacionOT_VPE
                    join e in _peContexto.EstadoPrestacionOT_MPE on p.CODESTADOPRESTACION equals e.CODESTADOPRESTACION
                    where p.CODEMPLEADO == codEmpleado
                          && p.CODTIPOPRESTACIONPADRE == codTipoPrestacionPadre
                          && p.CODTIPOPRESTACION == codTipoPrestacion
                          && p.CODTIPOTRAMITE == codTipoTramite
                          && e.ESESTADOFINAL != "S"
                    select p.CODPRESTACION).Any();
        }

        /// <summary>
        /// Prestaciones OT del empleado con su último paso y estado, las más recientes primero; los filtros nulos no filtran.
        /// </summary>
        public List<ProcesoPrestacionOT_TO> CargarProcesoPrestacionFiltro(decimal codEmpleado, decimal? codTipoPrestacionPadre, decimal? codTipoPrestacion, decimal? codTipoTramite)
        {
            // The subquery keeps, for each case, only the process row with the highest
            // CODPROCESOPRESTACION. A case with process rows 10, 12 and 15 shows only row 15's
            // step and date. The joins are inner, so cases with no process row, step or state row
            // are left out.
            var consulta = from p in _peContexto.PrestacionOT_VPE
                           join pp in _peContexto.ProcesoPrestacionOT_MPE on p.CODPRESTACION equals pp.CODPRESTACION
                           join ps in _peContexto.ProcesoPasoOT_MPE on pp.CODPROCESOPASO equals ps.CODPROCESOPASO
                           join e in _peContexto.EstadoPrestacionOT_MPE on p.CODESTADOPRESTACION equals e.CODESTADOPRESTACION
                           where p.CODEMPLEADO == codEmpleado
                                 && pp.CODPROCESOPRESTACION == _peContexto.ProcesoPrestacionOT_MPE.Where(x => x.CODPRESTACION == p.CODPRESTACION).Max(x => x.CODPROCESOPRESTACION)
                           select new { p, ps, e, pp };

            // The filters combine with AND, and each one that is null leaves its column
            // unfiltered.
            if (codTipoPrestacionPadre != null)
                consulta = consulta.Where(x => x.p.CODTIPOPRESTACIONPADRE == codTipoPrestacionPadre.Value);
            if (codTipoPrestacion != null)
                consulta = consulta.Where(x => x.p.CODTIPOPRESTACION == codTipoPrestacion.Value);
            if (codTipoTramite != null)
                consulta = consulta.Where(x => x.p.CODTIPOTRAMITE == codTipoTramite.Value);

            // The rows are sorted by request date in the query. They are then loaded before the
            // projection, so the mapping runs in memory. Cases with equal dates come out in no
            // fixed order.
            return consulta.OrderByDescending(x => x.p.FECHASOLICITUD).ToList()
                .Select(x => new ProcesoPrestacionOT_TO
                {
                    CodPrestacion = x.p.CODPRESTACION,
                    TipoTramite = x.p.TIPOTRAMITE,
                    TipoPrestacion = x.p.TIPOPRESTACION,
                    ProcesoPaso = x.ps.PROCESOPASO,
                    Estado = x.e.ESTADOPRESTACION,
                    Fecha = x.pp.FECHA,
                    CodTipoTramite = x.p.CODTIPOTRAMITE
                }).ToList();
        }

        /// <summary>
        /// Datos del empleado de la prestación OT, de la base de la entidad; null cuando la prestación o el empleado no están.
        /// La edad son los años cumplidos a hoy.
        /// </summary>
        public DatosEmpleadoOT_TO SeleccionarEmpleadoOT(decimal codPrestacion, string cadenaConexion)
        {
            // The case is read from the PE view first, and it supplies the employee code and the
            // type names used below.
            var prestacion = _peContexto.PrestacionOT_VPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (prestacion == null)
                return null;

            // The entity context lives only inside this block. The city lookup must stay inside
            // it, because it runs against this context.
            using (var contexto = new FMParticularContexto(cadenaConexion, Motor.Settings))
            {
                var empleado = contexto.Empleado_MPP.FirstOrDefault(x => x.CODEMPLEADO == prestacion.CODEMPLEADO);
                if (empleado == null)
                    return null;

                // Age in whole years. First the calendar-year difference is taken, then one year
                // is removed when this year's birthday is still ahead.
                var hoy = DateTime.Today;
                var edad = hoy.Year - empleado.FECHANACIMIENTO.Year;
                // For example, a year difference of 40 with the birthday later in the year than
                // today gives 39. On the birthday itself, the dates are equal, so the age stays
                // 40.
                if (empleado.FECHANACIMIENTO.Date > hoy.AddYears(-edad)) edad--;

                // TipoDocumento is looked up in the PE context, while CiudadResidencia is looked
                // up in the entity context. Each is null when its code has no row.
                return new DatosEmpleadoOT_TO
                {
                    CodEmpleado = empleado.CODEMPLEADO,
                    Nombre1 = empleado.NOMBRE1,
                    Nombre2 = empleado.NOMBRE2,
                    Apellido1 = empleado.APELLIDO1,
                    Apellido2 = empleado.APELLIDO2,
                    TipoPrestacion = prestacion.TIPOPRESTACION,
                    SubTipoPrestacion = prestacion.PRESTACION,
                    TipoTramite = prestacion.TIPOTRAMITE,
                    TipoDocumento = _peContexto.TipoDocumento_MPP.Where(x => x.CODTIPODOCUMENTO == empleado.CODTIPODOCUMENTO).Select(x => x.TIPODOCUMENTO).FirstOrDefault(),
                    CodTipoDocumento = empleado.CODTIPODOCUMENTO,
                    NumeroDocumento = empleado.NUMDOCUMENTO,
                    DireccionResidencia = empleado.DIRECCION,
                    CiudadResidencia = contexto.Ciudad_MH.Where(x => x.CODCIUDAD == empleado.CODCIUDADRESIDENCIA).Select(x => x.CIUDAD).FirstOrDefault(),
                    Email = empleado.EMAIL,
                    Telefono = empleado.TELEFONO,
                    FechaNacimiento = empleado.FECHANACIMIENTO,
                    Edad = edad
                };
            }
        }
    }
}
