using FendaNo.BD.Contexto;
using FendaNo.Modelo.Particular.PE;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.Particular.PE
{
    /// <summary>
    /// Owns the context passed in and disposes it, so callers must not reuse that context after
    /// disposing this object.
    /// </summary>
    public partial class NombramientosPBD : BaseBD, IDisposable
    {
        bool _disposed = false;

        private PEParticularContexto _contexto;
        public NombramientosPBD(Motor motor, PEParticularContexto contexto) : base(motor)
        {
            _contexto = contexto;
        }

        /// <summary>
        /// The finalizer passes false so the context is not touched, since managed objects may
        /// already be finalized at that point.
        /// </summary>
        ~NombramientosPBD()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls to Dispose do nothing after the first.
            if (_disposed)
                return;

            if (disposing)
                _contexto.Dispose();

            _disposed = true;
        }
        /// <summary>
        /// Con el codEmpleado y el num de vinculacion se busca la informacion de relacionada con detalles de ausencias para este empleado
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <param name="numvinculacion"></param>
        /// <returns></returns>
        public List<DetalleAusenciaFiltroItem> DetalleAusenciasVinculacion(decimal codEmpleado, decimal numvinculacion,decimal codEntidad, string entidad)
        {
            // The configuration row is found by substring match on both codes. Its CODSALIDA holds
            // the absence type codes as a comma-separated list, e.g. "1,3,7" becomes [1, 3, 7]. A
            // blank or non-numeric entry makes decimal.Parse throw FormatException, and parsing
            // follows the current culture.
            var tiposAusencias = _contexto.AliasNumeroDet_MH
                                          .FirstOrDefault(x => x.CODALIASNUMERO.Contains("VINCDETCONF") && x.CODENTRADA.Contains("CODAUSENCIATIPO"));

            // Without a configuration row, only entry 0 is set to 1, and the other nineteen
            // entries keep the default 0 and stay in the filter.
            decimal[] listaTiposAusencias = new decimal[20];

            if (tiposAusencias != null)
                listaTiposAusencias = tiposAusencias.CODSALIDA.Split(',').Select(decimal.Parse).ToArray();
            else
                listaTiposAusencias[0] = 1;

            // The Contains over the array becomes an IN list in the database query, so only the
            // configured absence types are loaded for this employee and appointment.
            List<Ausencia_M> resultado = _contexto.Ausencia_M.Where(x => x.CODEMPLEADO == codEmpleado && x.NUMVINCULACION == numvinculacion && listaTiposAusencias.Contains((decimal)x.CODAUSENCIATIPO)).ToList();

            List<DetalleAusenciaFiltroItem> lista = new List<DetalleAusenciaFiltroItem>();
            foreach (var ausencia in resultado)
            {
                // Employee, appointment and entity values come from the arguments, not the row,
                // and EsAusencia is always "S". The cast of VINCULACIONDET throws
                // InvalidOperationException when the column is null.
                lista.Add(new DetalleAusenciaFiltroItem
                {
                    ActoAdministrativo = ausencia.ACTOADMINISTRATIVO,
                    AusenciaEstado = ausencia.AUSENCIAESTADO,
                    AusenciaSubTipo = ausencia.AUSENCIASUBTIPO,
                    AusenciaTipo = ausencia.AUSENCIATIPO,
                    CodActoAdministrativo = ausencia.CODACTOADMINISTRATIVO,
                    CodAusenciaEstado = ausencia.CODAUSENCIAESTADO,
                    CodAusenciaSubTipo = ausencia.CODAUSENCIASUBTIPO,
                    CodAusenciaTipo = ausencia.CODAUSENCIATIPO,
                    CodDiagnosticoTipo = ausencia.CODDIAGNOSTICOTIPO,
                    CodEmpleado = codEmpleado,
                    CodEntidad = codEntidad,
                    CostoDiario = ausencia.COSTODIARIO,
                    DiagnosticoTipo = ausencia.DIAGNOSTICOTIPO,
                    DiasCalendario = ausencia.DIASCALENDARIO,
                    DiasCosto = ausencia.DIASCOSTO,
                    DiasHabiles = ausencia.DIASHABILES,
                    Empleado = ausencia.EMPLEADO,
                    Entidad = entidad,
                    EsAusencia = "S",
                    EsProrroga = ausencia.ESPRORROGA,
                    Estado = ausencia.ESTADO,
                    FechaActoAdministrativo = ausencia.FECHAACTOADMINISTRATIVO,
                    FechaFin = ausencia.FECHAFIN,
                    FechaFinOcurrencia = ausencia.FECHAFINOCURRENCIA,
                    FechaInicio = ausencia.FECHAINICIO,
                    FechaLiquidacion = ausencia.FECHALIQUIDACION,
                    FechaOcurrencia = ausencia.FECHAOCURRENCIA,
                    FechaSolicitudPermiso = ausencia.FECHASOLICITUDPERMISO,
                    MotivoPermiso = ausencia.MOTIVOPERMISO,
                    NumeroActoAdministrativo = ausencia.NUMEROACTOADMINISTRATIVO,
                    NumeroIncapacidad = ausencia.NUMEROINCAPACIDAD,
                    NumVinculacion = numvinculacion,
                    OBS = ausencia.OBS,
                    ProrrogaAusencia = ausencia.PRORROGASECUENCIA,
                    RegistroMedico = ausencia.REGISTROMEDICO,
                    SecuenciaAusencia = ausencia.SECUENCIAAUSENCIA,
                    VinculacionDet = (decimal)ausencia.VINCULACIONDET
                });
            }
            // Newest occurrence first; the sort runs in memory after the mapping.
            return lista.OrderByDescending(x => x.FechaOcurrencia).ToList();
        }

        /// <summary>
        /// Tipo: "PEParticular/VERIFICAR LOS DATOS PERSONALES PARA CONTINUAR EL PROCESO"
        /// Descripcion: "Consultar datos personales"
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public Empleado_M DatosBasicos(decimal codEmpleado)
        {
            // Returns null when no employee has the code.
            Empleado_M resultado = _contexto.Empleado_M.FirstOrDefault(x => x.CODEMPLEADO == codEmpleado);
            return resultado;
        }

        /// <summary>
        /// Tipo: "PEParticular/CONFIRMAR LOS REGISTROS DE UNA VINCULACION"
        /// Descripcion "Consultar datos de vinculación"
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <param name="numVinculacion"></param>
        /// <returns></returns>
        public Vinculacion_M DatosVinculacion(decimal codEmpleado, decimal numVinculacion)
        {
            // Returns null when no match. With several matches and no ordering, which row is
            // returned is not defined.
            Vinculacion_M resultado = _contexto.Vinculacion_M.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion && x.CODEMPLEADO == codEmpleado);
            return resultado;
        }
        /// <summary>
        /// Tipo: "PEParticular/CONFIRMAR LOS REGISTROS DE UNA VINCULACION"
        /// Descripcion "Consultar datos de vinculación 2"
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <param name="numVinculacion"></param>
        /// <param name="vinculacionDet"></param>
        /// <returns></returns>
        public VinculacionDet_M DatosVinculacionDet(decimal codEmpleado, decimal numVinculacion, decimal vinculacionDet = 0)
        {
            // With the default of 0, the lookup is for detail number 0 of the appointment, not for
            // any detail.
            VinculacionDet_M resultado = _contexto.VinculacionDet_M.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion && x.CODEMPLEADO == codEmpleado && x.VINCULACIONDET == vinculacionDet);
            return resultado;
        }

        /// <summary>
        /// Tipo: "PEParticular/CONFIRMAR LOS REGISTROS DE UNA VINCULACION"
        /// Descripcion: "Consultar datos del origen de la vinculacion"
        /// </summary>
        /// <param name="numVinculacion"></param>
        /// <returns></returns>
        public Docente_M DatosOrigenVinculacion(decimal numVinculacion)
        {
            // Filters by appointment number only, without the employee code; returns null when no
            // origin row exists.
            Docente_M resultado = _contexto.Docente_M.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion);
            return resultado;
        }

        /// <summary>
        /// Tipo: "PEParticular/CONFIRMAR INFORMACION DE AUSENCIAS POR VINCULACION"
        /// Descripcion: "Consultar datos de la ausencia"
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <param name="numVinculacion"></param>
        /// <param name="secuencia"></param>
        /// <returns></returns>
        public Ausencia_M DatosAusencias(decimal codEmpleado, decimal numVinculacion, decimal secuencia)
        {
            // Returns null when the sequence does not exist for this employee and appointment.
            Ausencia_M resultado = _contexto.Ausencia_M.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion && x.CODEMPLEADO == codEmpleado && x.SECUENCIAAUSENCIA == secuencia);
            return resultado;
        }

        /// <summary>
        /// Tipo: "PEParticular/FECHA LIMITE DE VINCULACION PARA REGISTRAR"
        /// Descripcion: "Verifica una vigencia máxima para registrar"
        /// </summary>
        /// <param name="numvinculacion"></param>
        /// <param name="codTipoDocumento"></param>
        /// <returns></returns>
        public async Task<OrigenVincDocumento_MPP> SeleccionarAsync(decimal numvinculacion, decimal codTipoDocumento)
        {
            // Returns null when the appointment has no document of the given type.
            var resultado = await _contexto.OrigenVincDocumento_MPP.FirstOrDefaultAsync(x =>
            x.NUMVINCULACION == numvinculacion &&
            x.CODTIPODOCORIGENVINC == codTipoDocumento);
            return resultado;
        }

        /// <summary>
        /// Tipo: "PEParticular/CONFIRMAR VINCULACIÓN TRASLADO"
        /// Descripcion: "Consultar lista de vinculaciones por empleado"
        /// </summary>
        /// <param name="CodEmpleado"></param>
        /// <returns></returns>
        public List<Vinculacion_MPP> SeleccionarVinculacionLista(decimal CodEmpleado)
        {
            // Returns an empty list, never null, when the employee has no appointments.
            List<Vinculacion_MPP> resultado = _contexto.Vinculacion_MPP.Where(x => x.CODEMPLEADO == CodEmpleado).ToList();
            return resultado;
        }

        /// <summary>
        /// Tipo: "PEParticular/LISTAR VINCULACIONES DEL REGISTRO DE VINCULACION DETALLE"
        /// Descripcion: "Consultar lista de vinculaciones detalle por vinculacion"
        /// </summary>
        /// <param name="numVinculacion"></param>
        /// <returns></returns>
        public List<VinculacionDet_MPP> SeleccionarVinculacionDetLista(decimal numVinculacion)
        {
            // Returns an empty list when the appointment has no detail rows.
            List<VinculacionDet_MPP> resultado = _contexto.VinculacionDet_MPP.Where(x => x.NUMVINCULACION == numVinculacion).ToList();
            return resultado;
        }
    }
}
