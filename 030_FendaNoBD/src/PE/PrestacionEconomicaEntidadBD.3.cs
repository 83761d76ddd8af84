/*
 * Reads and updates benefit-related records by two routes. Some methods borrow another data-access
 * class for a call. They take a SQL string or a finished result from it, and run that SQL through
 * Helpers.ObtenerConsultaSql on a thread-pool task with a positional parameter named p0. Other
 * methods query the shared Entity Framework context _contexto directly and materialize the rows
 * with ToList. Where a borrowed instance sits in a using block, the await sits inside that block,
 * so the instance is disposed only after its query has completed.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Security.Principal;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    public partial class PrestacionEconomicaEntidadBD : BaseBD, IDisposable
    {
        public async Task<PeticionArchivo_M> SeleccionarPeticionArchivo(decimal codPeticion)
        {

            // The query string is built by the borrowed instance with codPeticion already passed
            // in. No parameter dictionary is given here, unlike the other helper calls in this
            // class.
            using (var FirmaElectronica = new FirmaElectronicaEntidadBD())
            {
                var cadena = FirmaElectronica.SeleccionarPeticionArchivos(codPeticion);

                return await Task.Run(() => Helpers.ObtenerConsultaSql<PeticionArchivo_M>(GetConnectionString(), cadena));
            }

        }

        public async Task<List<ActualizarConsultaPrestacion>> ObtenerCedulasBeneficiarios(decimal codPrestacionEconomica)
        {
         
            // The empty list is replaced by the awaited result, so what the caller gets is
            // whatever the borrowed method returns.
            List<ActualizarConsultaPrestacion> cedulasBeneficiarios = new();

            using (var FirmaElectronica = new FirmaElectronicaEntidadBD())
            {

                cedulasBeneficiarios = await FirmaElectronica.ObtenerCedulasBeneficiariosActualizarConsulta(codPrestacionEconomica);
            }

            return cedulasBeneficiarios;

        }
      
        public async Task<List<ActualizarConsultaPrestacion>> ObtenerCedulasRepresentante(decimal codPrestacionEconomica)
        {

            List<ActualizarConsultaPrestacion> representantesBeneficiarios = new();

            using (var FirmaElectronica = new FirmaElectronicaEntidadBD())
            {

                representantesBeneficiarios = await FirmaElectronica.ObtenerCedulasRepresentanteActualizarConsulta(codPrestacionEconomica);
            }

            return representantesBeneficiarios;
        }

        public async Task ActualizarConsultaBeneficiario(ActualizarConsultaPrestacion prestacion)
        {
            using (var FirmaElectronica = new FirmaElectronicaEntidadBD())
            {

                // The detail code, not a benefit code, is the only value bound to p0 of the
                // statement that the borrowed instance supplies.
                var parametros = new Dictionary<string, object>()
              {
                 {"p0", prestacion.CodDetallePrestacion}
              };
                // The helper's return value is discarded, so only the statement's effect on the
                // database matters to callers.
                await Task.Run(() => Helpers.ObtenerConsultaSql<ActualizarConsultaPrestacion>(GetConnectionString(), FirmaElectronica.ActualizarConsultaBeneficiario(), parametros));
            }
        }

        public async Task<IEnumerable<NovEmbargo_M>> CargarNovEmbargoLiquidadoLista(decimal codPrestacionEconomica)
        {
            List<NovEmbargo_M> listaNovedadEmbargo = new List<NovEmbargo_M>();
            using (var fondoEmbargoBD = new FondoEmbargoBD())
            {
                var parametros = new Dictionary<string, object>()
                {
                    { "p0", codPrestacionEconomica }
                };

                var cadenaSeleccion = fondoEmbargoBD.CargarNovEmbargoLiquidadoLista();
                // This overload is called without GetConnectionString(), unlike
                // SeleccionarPeticionArchivo and ActualizarConsultaBeneficiario.
                listaNovedadEmbargo = await Task.Run(() => Helpers.ObtenerConsultaSql<NovEmbargo_M>(cadenaSeleccion, parametros));
            }

            return listaNovedadEmbargo;
        }

        public async Task<AfiliacionFondo_MFM> ObtenerAfiliacionFondo(decimal codEmpleado)
        {
            AfiliacionFondo_MFM afiliacion = new AfiliacionFondo_MFM();
            using (var fondoEmbargoBD = new FondoEmbargoBD())
            {
                afiliacion = await fondoEmbargoBD.ObtenerAfiliacionFondo(codEmpleado);
            }
            return afiliacion;
        }

        public async Task<List<InformacionEmbargos>> ObtenerEmbargosXNumDocumento(string numDocumento)
        {
            FondoEmbargoBD fondoEmbargoBD = new();
            // The document number is bound to p0 as a string.
            var parametros = new Dictionary<string, object>()
              {
                 {"p0", numDocumento}
              };
            return await Task.Run(() => Helpers.ObtenerConsultaSql<InformacionEmbargos>(fondoEmbargoBD.ObtenerEmbargosXNumDocumento(), parametros));
        }

        public List<Vinculacion_MPP> ObtenerVinculacionesXEntidad(decimal codEmpleado)
        {
            // Filters only by employee code and returns every matching link row for that employee.
            return _contexto.Vinculacion_MPP
                .Where(x => x.CODEMPLEADO == codEmpleado)
                .ToList();
        }


        public List<InfoEmpleadosMultiEntidad> ObtenerEmpleadoPrescripcion(decimal codEntidad, decimal codEmpleado, DateTime fecha,  List<PagoCesantia_MCL> pagoCesantia)
        {
            // Only the year of the date is used, for example 2023 from any date in that year, to
            // pick the matching PERIODO.
            decimal anio = Convert.ToDecimal(fecha.Year);

            var empleados = _contexto.Empleado_MPE
            .Where(x => x.CODEMPLEADO == codEmpleado).ToList();

            // Runs in memory on the caller's list, so a null pagoCesantia throws
            // ArgumentNullException here.
            var pagos = pagoCesantia.Where(pc => pc.PERIODO == anio).ToList();
            // Each group is flattened back with SelectMany, so ultimoRegistro yields the same rows
            // as pagos, ordered by employee group.
            var ultimoRegistro = pagos
               .GroupBy(pcs => pcs.CODEMPLEADO)
               .Select(g => new
               {
                   g,
                   pcMax = g.Max(x => x.PERIODO)
               })
               .SelectMany(g => g.g);

            // In-memory join of the employee rows with that year's payment rows, keeping payments
            // whose CONDECORELABORAL is set. Because empleados holds only one employee code, the
            // result has at most one element. Example: two qualifying rows with CODIGO 5 and 7
            // give one entry whose Entidades is 5, taken from the first row in group order. No
            // qualifying payment gives an empty list.
            var listaEmpleado = empleados.Join(ultimoRegistro, e => e.CODEMPLEADO, pc => pc.CODEMPLEADO, (e, pc) => new { e, pc })
                .Where(x => x.pc.CONDECORELABORAL != null)
                .Select(x => new { Empleado = x.e, Entidades = x.pc.CODIGO })
                .GroupBy(x => x.Empleado.CODEMPLEADO)
                .Select(g => new InfoEmpleadosMultiEntidad
                {
                    CodEmpleado = g.First().Empleado.CODEMPLEADO,
                    Entidades = g.First().Entidades,
                })
                .ToList();



            return listaEmpleado;
        }

        public async Task<Empleado_MPE> ObtenerDatosEmpleado(decimal codEmpleado)
        {
            {
               // The extra braces only scope bd, and the call delegates entirely to that class.
               SolicitudPrestacionesEconomicasBD bd = new();
               return await bd.ObtenerDatosEmpleado(codEmpleado);
            }
        }


        public List<EmpleadoEntidadActiva> ListaUltimaVinculacion(List<decimal> listaCodEmpelado, decimal codEntidad, string entidad)
        {
            try
            {
                // Only detail rows whose TIPOREG is 1 or 2 are kept. With EF Core, List.Contains
                // is translated to an SQL IN list, and an empty listCodEmpelado yields no rows.
                List<decimal> lisTiporeg = new() { 1, 2 };
                var query = (from vinculacion in _contexto.Vinculacion_MPP
                             join vinculaciondet in _contexto.VinculacionDet_MPP
                                on vinculacion.NUMVINCULACION equals vinculaciondet.NUMVINCULACION
                             where
                          listaCodEmpelado.Contains(vinculacion.CODEMPLEADO)
                          && lisTiporeg.Contains(vinculaciondet.TIPOREG)
                          && vinculaciondet.FECHAINI != null

                             select new EmpleadoEntidadActiva
                             {
                                // Every matching detail row is returned, with no ordering and no
                                // pick of a latest row.
                                CODSITUACIONLABORAL = vinculaciondet.CODSITUACIONLABORAL,
                                FECHAINGRESOEMPRESA = vinculacion.FECHAINGRESOEMPRESA,
                                RETIROFECHA = vinculacion.RETIROFECHA,
                                NUMVINCULACION = vinculacion.NUMVINCULACION,
                                CODNIVELCONTRATACION = vinculaciondet.CODNIVELCONTRATACION,
                                POSESIONFECHA = vinculacion.POSESIONFECHA,
                                FECHAINI = (DateTime)vinculaciondet.FECHAINI,
                                ENTIDAD = entidad,
                                CODENTIDAD = codEntidad,
                                CODEMPLEADO = vinculacion.CODEMPLEADO,
                                RETIROCONFIRMADO = vinculacion.RETIROCONFIRMADO,
                                CODCALENDARIO = vinculacion.CODCALENDARIO
                             }).ToList();

                return query;
            }
            catch (Exception e)
            {
                // Any exception becomes an empty list, so callers cannot tell a failed query from
                // an employee with no links.
                return new List<EmpleadoEntidadActiva>();
            }

        }


        public List<ValoresCesantias_MPE> ObtenerValorCesantias(decimal codEmpleado)
        {
            // AsNoTracking returns entities the context does not track, so changing them and
            // calling SaveChanges on _contexto writes nothing.
            return _contexto.ValoresCesantias_MPE.AsNoTracking().Where(x => x.CODEMPLEADO == codEmpleado).ToList();
        }

    }
}
