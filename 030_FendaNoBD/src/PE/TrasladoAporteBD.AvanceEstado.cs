/*
 * Reads and updates transfer records through the shared EF Core context `_contexto`.
 * `obtenerFechaAfiliacion` and `obtenerTrasladoAsignacionDetPorPrest` are single-row lookups that
 * return null when nothing matches. `avanzarEstadoPrestacion` moves a prestación to a new state
 * inside one transaction. It updates the prestación row, closes the current process step, appends
 * a new step and, when text is given, appends an observation. New keys are computed as the table's
 * current maximum plus one.
 */
using System;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using System.Security.Cryptography.X509Certificates;
using Oracle.ManagedDataAccess.Client;
using FendaNo.Modelo;
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using Microsoft.EntityFrameworkCore.Update.Internal;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using static Microsoft.EntityFrameworkCore.Storage.RelationalTransaction;


namespace FendaNo.BD.PE
{
    public partial class TrasladoAporteBD : BaseBD
    {
       

       
        public async Task<DateTime?> obtenerFechaAfiliacion(decimal codEntidad,decimal codEmpleado, decimal numVinculacion)
        {
            
            AfiliacionFondo_MFM? afiliacion = await _contexto.AfiliacionFondo_MFM
                .FirstOrDefaultAsync(x=> x.CODENTIDAD == codEntidad && x.CODEMPLEADO == codEmpleado &&x.NUMVINCULACION == numVinculacion);



            // The row is matched on all three keys, and the result is null when no affiliation
            // exists for that combination.
            return (afiliacion != null) ?  afiliacion.FECHAAFILIACION : (DateTime?)null;
        }

        public async Task avanzarEstadoPrestacion(decimal codPrestacion, decimal codProcesoPrestacionActual, decimal codEstadoPasoActual, decimal codProcesoPasoNuevo, decimal codPrestacionEstadoNuevo, string? obs) { 
            // Each SaveChangesAsync below runs inside this transaction. If an exception stops the
            // method before CommitAsync, disposing the uncommitted transaction rolls back every
            // earlier save.
            await using var transaccion = await _contexto.Database.BeginTransactionAsync();


            PrestacionTraslado_MPE? prestacion = await _contexto.PrestacionTraslado_MPE
                    .FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);

            prestacion.CODESTADOPRESTACIONTRASLADO = codPrestacionEstadoNuevo;
            prestacion.FECHAESTADO = DateTime.Now;


            await _contexto.SaveChangesAsync();


            ProcesoPrestacionTraslado_MPE? procesoActual = await _contexto.ProcesoPrestacionTraslado_MPE
                    .FirstOrDefaultAsync(x => x.CODPROCESOPRESTACIONTRASLADO == codProcesoPrestacionActual);


            // A missing current step is skipped, and the new step is still inserted.
            if (procesoActual != null)
            {

                procesoActual.CODESTADOPASO = codEstadoPasoActual;
                procesoActual.FECHAMODIFICACION = DateTime.Now;
                procesoActual.USUARIOMODIFICACION = Motor.Usuario;


                await _contexto.SaveChangesAsync();

            }


            // MaxAsync on a non-nullable column throws on an empty table, so this path expects at
            // least one existing process row. For example, a maximum of 41 gives the new step key
            // 42.
            decimal idProceso = await _contexto.ProcesoPrestacionTraslado_MPE
               .MaxAsync(x => x.CODPROCESOPRESTACIONTRASLADO);



            ProcesoPrestacionTraslado_MPE procesoNuevo = new ProcesoPrestacionTraslado_MPE
            {
                CODPROCESOPRESTACIONTRASLADO = ++idProceso,
                CODPRESTACION = codPrestacion,
                CODPROCESOPASOTRASLADO = codProcesoPasoNuevo,
                CODESTADOPASO = 1,
                FECHA = DateTime.Now,
                USUARIO = Motor.Usuario,
                CODESTADOPRESTACIONTRASLADO = codPrestacionEstadoNuevo,
            };


            await _contexto.ProcesoPrestacionTraslado_MPE.AddAsync(procesoNuevo);


            await _contexto.SaveChangesAsync();




            if (!string.IsNullOrWhiteSpace(obs))
            {

                // The observation key is computed separately from the process key, so the variable
                // is reset here.
                idProceso = 0;


                // This check avoids MaxAsync throwing on an empty table. With no observations yet,
                // the first key becomes 1.
                bool hayObsPrevias = await _contexto.PrestacionObs_MPE.AnyAsync();


                if (hayObsPrevias)
                {
                    idProceso = await _contexto.PrestacionObs_MPE
                        .MaxAsync(x => x.CODPRESTACIONOBS);

                }


                PrestacionObs_MPE prestacionObs = new PrestacionObs_MPE
                {
                    CODPRESTACIONOBS = ++idProceso,
                    CODPRESTACION = codPrestacion,
                    OBSERVACION = obs,
                    FECHA = DateTime.Now,
                    USUARIO = Motor.Usuario,
                };



                await _contexto.PrestacionObs_MPE.AddAsync(prestacionObs);



                await _contexto.SaveChangesAsync();
            }


            


           // Commit happens only after every save above has succeeded.
           await transaccion.CommitAsync();





        }



        public async Task<TrasladoAsignacionDet_MPE?> obtenerTrasladoAsignacionDetPorPrest(decimal codPrestacion, int codBonoAsignacion)
        {
            // The detail is matched on both the prestación and the assignment code, and only the
            // first matching row is returned.
            TrasladoAsignacionDet_MPE? detalle = await _contexto.TrasladoAsignacionDet_MPE
                .Where(x =>
                    x.CODPRESTACION == codPrestacion &&
                    x.CODTRASLADOASIGNACION == codBonoAsignacion)
                .FirstOrDefaultAsync();

            return detalle;
        }

    }
}
