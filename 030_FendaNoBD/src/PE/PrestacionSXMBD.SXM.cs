using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    /// <summary>
    /// The five members of PrestacionSXMBD that the kept PrestacionSXMPrc calls and PrestacionSXMBD.Consultas.cs lacked,
    /// over the kept model: their namesakes in PrestacionSXMBD.cs/.2.cs read another version's filter, views and
    /// connections (see 030.props); each follows its namesake's logic.
    /// </summary>
    public partial class PrestacionSXMBD
    {
        /// <summary>
        /// Lists the OT claims of PRESTACIONOTFOMAG_VPE matching the filter, then applies the role-based state filter in
        /// memory: coordinators keep only rows whose state is in estadosValidos; other users keep rows whose state is
        /// outside that list, except state 150, which they keep only when the list itself holds 150 (the rows all come
        /// from the PE context). A null estadosValidos throws here.
        /// </summary>
        public async Task<IList<FiltroPensionOTReverso>> CargarFiltroSXM(FiltroOTViewModel filtro,
            bool esCoordinador, List<decimal> estadosValidos)
        {
            var consulta = _contexto.PrestacionOTFOMAG_VPE.AsNoTracking().AsQueryable();
            if (filtro.CodEntidad.HasValue) consulta = consulta.Where(x => x.CODENTIDAD == filtro.CodEntidad);
            if (filtro.CodSolicitante.HasValue) consulta = consulta.Where(x => x.CODSOLICITANTE == filtro.CodSolicitante);
            if (filtro.CodEmpleado.HasValue) consulta = consulta.Where(x => x.CODEMPLEADO == filtro.CodEmpleado);
            if (filtro.FechaIniSolicitud.HasValue) consulta = consulta.Where(x => x.FECHASOLICITUD >= filtro.FechaIniSolicitud);
            if (filtro.FechaFinSolicitud.HasValue) consulta = consulta.Where(x => x.FECHASOLICITUD <= filtro.FechaFinSolicitud);
            if (filtro.CodTipoPrestacionPadre.HasValue) consulta = consulta.Where(x => x.CODTIPOPRESTACIONPADRE == filtro.CodTipoPrestacionPadre);
            if (filtro.CodTipoPrestacion.HasValue) consulta = consulta.Where(x => x.CODTIPOPRESTACION == filtro.CodTipoPrestacion);
            if (filtro.CodTipoTramite.HasValue) consulta = consulta.Where(x => x.CODTIPOTRAMITE == filtro.CodTipoTramite);
            if (filtro.CodTipoSolicitante.HasValue) consulta = consulta.Where(x => x.CODTIPOSOLICITANTE == filtro.CodTipoSolicitante);
            if (filtro.CodEstadoPrestacion.HasValue) consulta = consulta.Where(x => x.CODESTADOPRESTACION == filtro.CodEstadoPrestacion);

            var items = await consulta.ToListAsync();

            return items.Where(item =>
                    (esCoordinador && estadosValidos.Contains(item.CODESTADOPRESTACION))
                    || (!esCoordinador && !estadosValidos.Contains(item.CODESTADOPRESTACION) && item.CODESTADOPRESTACION != 150)
                    || (!esCoordinador && estadosValidos.Contains(150) && item.CODESTADOPRESTACION == 150))
                .Select(item => new FiltroPensionOTReverso { PrestacionPensionOT = item })
                .ToList();
        }

        /// <summary>
        /// Fund affiliation date of the link; null when no affiliation matches.
        /// </summary>
        public async Task<DateTime?> FechaAfiliacionFondo(decimal codEntidad, decimal codEmpleado, decimal numVinculacion)
        {
            return await _contexto.AfiliacionFondo_MFM
                .Where(x => x.CODENTIDAD == codEntidad && x.CODEMPLEADO == codEmpleado && x.NUMVINCULACION == numVinculacion)
                .Select(x => (DateTime?)x.FECHAAFILIACION)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Filing and act numbers of the pensioner's recognised pension (PENSION_TPP) with that identifier; null if none.
        /// </summary>
        public async Task<PensionadoOTDatos> ObtenerPensionadoSXMDatos(decimal identificador)
        {
            return await Motor.PensionadoContexto.Pension_MPP
                .Where(x => x.IDENTIFICADOR == identificador)
                .Select(x => new PensionadoOTDatos { NumeroRadicado = x.NUMERORADICACIONFER, NumeroActo = x.NUMERORESOLUCION })
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// The funds that share the pension of the claim (CUOTASPARTESOT_TPE), with the fund name and the support file.
        /// </summary>
        public async Task<List<CuotasPartes_M>> ObtenerListaFondosCuotaparte(decimal codPrestacion)
        {
            return await (from c in _contexto.CuotasPartesOT_MPE
                          join f in _contexto.FondoPrivado_MPE on c.CODFONDO equals f.CODFONDOPRIVADO into fs
                          from f in fs.DefaultIfEmpty()
                          where c.CODPRESTACION == codPrestacion
                          select new CuotasPartes_M
                          {
                              CODFONDO = c.CODFONDO,
                              FONDO = f.FONDOPRIVADO,
                              SOPORTENOMBRE = c.SOPORTENOMBRE,
                              SOPORTENOMBREORIGINAL = c.SOPORTENOMBREORIGINAL,
                              SOPORTERUTA = c.SOPORTERUTA
                          }).ToListAsync();
        }

        /// <summary>
        /// The employee of the OT claim, read on the client's connection: basic data (EMPLEADO_TPP), the last link detail
        /// (position, unit, work city, start date) and the claim's type, procedure and status values; null when the claim
        /// or its employee does not exist.
        /// </summary>
        public EmpleadoOT SeleccionarEmpleadoOT(decimal codPrestacion, string cadenaConexion)
        {
            var prestacion = _contexto.PrestacionOT_VPE.AsNoTracking().FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (prestacion == null) return null;

            using var contextoFM = new FMParticularContexto(cadenaConexion, Motor.Settings);
            var empleado = contextoFM.Empleado_MPP.AsNoTracking().FirstOrDefault(x => x.CODEMPLEADO == prestacion.CODEMPLEADO);
            if (empleado == null) return null;

            using var contextoPE = new PEParticularContexto(cadenaConexion, Motor.Settings);
            var detalle = contextoPE.VinculacionDet_MPP.AsNoTracking()
                .Where(x => x.CODEMPLEADO == prestacion.CODEMPLEADO)
                .OrderByDescending(x => x.FECHAINI)
                .FirstOrDefault();

            var hoy = DateTime.Today;
            var edad = hoy.Year - empleado.FECHANACIMIENTO.Year - (empleado.FECHANACIMIENTO.Date > hoy.AddYears(-(hoy.Year - empleado.FECHANACIMIENTO.Year)) ? 1 : 0);

            return new EmpleadoOT
            {
                CODEMPLEADO = empleado.CODEMPLEADO,
                NOMBRE1 = empleado.NOMBRE1,
                NOMBRE2 = empleado.NOMBRE2,
                APELLIDO1 = empleado.APELLIDO1,
                APELLIDO2 = empleado.APELLIDO2,
                APELLIDOS = string.Join(" ", new[] { empleado.APELLIDO1, empleado.APELLIDO2 }.Where(x => !string.IsNullOrWhiteSpace(x))),
                CODTIPODOCUMENTO = empleado.CODTIPODOCUMENTO,
                NUMDOCUMENTO = empleado.NUMDOCUMENTO,
                FECHANACIMIENTO = empleado.FECHANACIMIENTO,
                EDAD = edad,
                EMAIL = empleado.EMAIL,
                TELEFONO = empleado.TELEFONO,
                MOVIL = empleado.MOVIL,
                DIRECCION = empleado.DIRECCION,
                CODCIUDADRESIDENCIA = empleado.CODCIUDADRESIDENCIA,
                CARGO = detalle?.CODCARGOEMPRESA,
                DEPENDENCIA = detalle?.CODDEPENDENCIA,
                CODCIUDADUBICACIONLABORAL = detalle?.CODCIUDADUBICACIONLABORAL,
                FECHAPOSESION = detalle?.FECHAINI,
                TIPOPRESTACION = prestacion.TIPOPRESTACION,
                CODTIPOPRESTACION = prestacion.CODTIPOPRESTACION,
                TIPOTRAMITE = prestacion.TIPOTRAMITE,
                FECHASTATUS = prestacion.FECHASTATUS,
                VALORMESADASTATUS = prestacion.VALORMESADASTATUS,
                FECHAEFECTIVIDAD = prestacion.FECHAEFECTIVIDAD,
                VALORMESADAEFECTIVIDAD = prestacion.VALORMESADAEFECTIVIDAD,
                FECHAPRESCRIPCION = prestacion.FECHAPRESCRIPCION,
                FECHASTATUSREF = prestacion.FECHASTATUSREF,
                VALORMESADASTATUSREF = prestacion.VALORMESADASTATUSREF,
                FECHAEFECTIVIDADREF = prestacion.FECHAEFECTIVIDADREF,
                VALORMESADAEFECTIVIDADREF = prestacion.VALORMESADAEFECTIVIDADREF,
                FECHAPRESCRIPCIONREF = prestacion.FECHAPRESCRIPCIONREF
            };
        }
    }
}
