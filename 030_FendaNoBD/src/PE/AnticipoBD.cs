/*
 * Persists and reads an advance-payment record spread over three tables that share the code
 * CODPRESTACIONECONOMICA: a header row, a personal-information row and a response row.
 * GuardarAnticipo, EditarAnticipo and EliminarAnticipo each open a transaction on the shared
 * context and call the single-table methods in a fixed order, committing only at the end. The
 * helpers save on their own, so when called inside one of these transactions their writes stay
 * pending until the commit. The remaining methods are read-only lookups by code and a filtered
 * listing joined with employees.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    public class AnticipoBD : BaseBD
    {
        /// <summary>
        /// Taken from the engine passed to the constructor, so every method here uses one context
        /// and any transaction begun on it covers all their saves.
        /// </summary>
        private readonly PEContexto _contexto;

        public AnticipoBD(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
        }

        /// <summary>
        /// The header is inserted first because it generates the code that the information and
        /// response rows must carry. If any step throws, the using disposes the uncommitted
        /// transaction, which rolls back the rows already saved.
        /// </summary>
        public async Task GuardarAnticipo(PrestacionEconomica_MPE prestacionEconomica, PrestacionInformacion_MPE prestacionInformacion, RespuestaPrestacion_MPE respuestaPrestacion)
        {
            using var transaction = await _contexto.Database.BeginTransactionAsync();

            var codprestacionEconomica = await InsertarPrestacionEconomica(prestacionEconomica);
            // The code is written into the caller's objects, so after the call both hold the new
            // header code.
            prestacionInformacion.CODPRESTACIONECONOMICA = codprestacionEconomica;
            await InsertarPrestacionInformacion(prestacionInformacion);
            respuestaPrestacion.CODPRESTACIONECONOMICA = codprestacionEconomica;
            await InsertarRespuesta(respuestaPrestacion);
            await transaction.CommitAsync();
        }

        /// <summary>
        /// Each object must already carry the code of an existing record, since every edit method
        /// looks its row up by that code. If one lookup finds nothing, the assignments that follow
        /// it throw NullReferenceException, and the earlier edits roll back with the disposed
        /// transaction.
        /// </summary>
        public async Task EditarAnticipo(PrestacionEconomica_MPE prestacionEconomica, PrestacionInformacion_MPE prestacionInformacion, RespuestaPrestacion_MPE respuestaPrestacion)
        {
            using var transaction = await _contexto.Database.BeginTransactionAsync();

            await EditarPrestacionEconomica(prestacionEconomica);
            await EditarPrestacionInformacion(prestacionInformacion);
            await EditarRespuesta(respuestaPrestacion);
            await transaction.CommitAsync();
        }

        /// <summary>
        /// Computes the next code as the current maximum plus one and returns it after saving.
        /// Example: with existing codes 7 and 41, the new row gets 42. With an empty table the
        /// maximum is skipped, so the first row gets 1.
        /// </summary>
        public async Task<decimal> InsertarPrestacionEconomica(PrestacionEconomica_MPE prestacionEconomica)
        {
            var _codigo = 0m;

            // MaxAsync over an empty set throws rather than returning zero, hence the AnyAsync
            // check before it.
            if (await _contexto.PrestacionEconomica_MPE.AnyAsync())
                _codigo = await _contexto.PrestacionEconomica_MPE.MaxAsync(x => x.CODPRESTACIONECONOMICA);

            prestacionEconomica.CODPRESTACIONECONOMICA = ++_codigo;
            prestacionEconomica.FECHACREACION = DateTime.Now;
            prestacionEconomica.FECHAESTADO = DateTime.Now;
            // Every row created here is marked with fixed migration and notification values,
            // whatever the caller set on these fields.
            prestacionEconomica.ESMIGRACION = "S";
            prestacionEconomica.CODLUGARNOTIFICACION = 3;
            prestacionEconomica.LUGARNOTIFICACIONOTRO = "GALBEDEX";

            _contexto.PrestacionEconomica_MPE.Add(prestacionEconomica);

            await _contexto.SaveChangesAsync();

            // _codigo was already incremented by the prefix operator above, so this returns the
            // assigned code, not the old maximum.
            return _codigo;
        }

        /// <summary>
        /// Loads the tracked row and copies only the listed fields onto it. FECHACREACION,
        /// ESMIGRACION and the notification fields set at insert are left unchanged.
        /// </summary>
        public async Task EditarPrestacionEconomica(PrestacionEconomica_MPE prestacionEconomica)
        {
            var _prestacionEconomica = await _contexto.PrestacionEconomica_MPE.FirstOrDefaultAsync(x => x.CODPRESTACIONECONOMICA == prestacionEconomica.CODPRESTACIONECONOMICA);

            _prestacionEconomica.FECHASOLICITUD = prestacionEconomica.FECHASOLICITUD;
            _prestacionEconomica.NUMERONURF = prestacionEconomica.NUMERONURF;
            _prestacionEconomica.FECHANURF = prestacionEconomica.FECHANURF;
            _prestacionEconomica.CODEMPLEADO = prestacionEconomica.CODEMPLEADO;
            _prestacionEconomica.CODTIPOPRESTACION = prestacionEconomica.CODTIPOPRESTACION;
            _prestacionEconomica.CODTIPOTRAMITE = prestacionEconomica.CODTIPOTRAMITE;
            _prestacionEconomica.CODENTIDAD = prestacionEconomica.CODENTIDAD;
            _prestacionEconomica.CODESTADOPRESTACION = prestacionEconomica.CODESTADOPRESTACION;
            _prestacionEconomica.CODPRESTACIONESTADOTRAMITE = prestacionEconomica.CODPRESTACIONESTADOTRAMITE;
            _prestacionEconomica.CODTIPOSOLICITANTE = prestacionEconomica.CODTIPOSOLICITANTE;
            _prestacionEconomica.CODSOLICITANTE = prestacionEconomica.CODSOLICITANTE;
            _prestacionEconomica.SOLICITANTE = prestacionEconomica.SOLICITANTE;
            _prestacionEconomica.OBSERVACIONES = prestacionEconomica.OBSERVACIONES;
            _prestacionEconomica.CODTIPOFUNCIONARIO = prestacionEconomica.CODTIPOFUNCIONARIO;
            _prestacionEconomica.CODMOTIVOSOLICITUD = prestacionEconomica.CODMOTIVOSOLICITUD;
            _prestacionEconomica.MONTOSOLICITADO = prestacionEconomica.MONTOSOLICITADO;
            _prestacionEconomica.CODMOTIVODESISTIMIENTO = prestacionEconomica.CODMOTIVODESISTIMIENTO;
            _prestacionEconomica.OBSDESISTIMIENTO = prestacionEconomica.OBSDESISTIMIENTO;
            _prestacionEconomica.VALOR = prestacionEconomica.VALOR;
            _prestacionEconomica.VALORPAGO = prestacionEconomica.VALORPAGO;
            _prestacionEconomica.FECHAPAGO = prestacionEconomica.FECHAPAGO;
            // The state date is refreshed on every edit, even when no field value actually
            // changed.
            _prestacionEconomica.FECHAESTADO = DateTime.Now;

            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// The caller must have set CODPRESTACIONECONOMICA already, as GuardarAnticipo does;
        /// nothing here assigns a code.
        /// </summary>
        public async Task InsertarPrestacionInformacion(PrestacionInformacion_MPE prestacionInformacion)
        {
            _contexto.PrestacionInformacion_MPE.Add(prestacionInformacion);

            await _contexto.SaveChangesAsync();
        }

        public async Task EditarPrestacionInformacion(PrestacionInformacion_MPE prestacionInformacion)
        {
            // Only the first row with this code is updated; any other rows with the same code are
            // left as they were.
            var _prestacionInformacion = await _contexto.PrestacionInformacion_MPE.FirstOrDefaultAsync(x => x.CODPRESTACIONECONOMICA == prestacionInformacion.CODPRESTACIONECONOMICA);

            _prestacionInformacion.CODEMPLEADO = prestacionInformacion.CODEMPLEADO;
            _prestacionInformacion.NOMBRES = prestacionInformacion.NOMBRES;
            _prestacionInformacion.APELLIDOS = prestacionInformacion.APELLIDOS;
            _prestacionInformacion.CODTIPODOCUMENTO = prestacionInformacion.CODTIPODOCUMENTO;
            _prestacionInformacion.TIPODOCUMENTO = prestacionInformacion.TIPODOCUMENTO;
            _prestacionInformacion.NUMDOCUMENTO = prestacionInformacion.NUMDOCUMENTO;
            _prestacionInformacion.EMAIL = prestacionInformacion.EMAIL;
            _prestacionInformacion.MOVIL = prestacionInformacion.MOVIL;
            _prestacionInformacion.CODREGIMENCESANTIA = prestacionInformacion.CODREGIMENCESANTIA;
            _prestacionInformacion.REGIMENCESANTIA = prestacionInformacion.REGIMENCESANTIA;
            _prestacionInformacion.CODCIUDAD = prestacionInformacion.CODCIUDAD;
            _prestacionInformacion.CIUDAD = prestacionInformacion.CIUDAD;
            _prestacionInformacion.DEPARTAMENTO = prestacionInformacion.DEPARTAMENTO;

            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Like InsertarPrestacionInformacion, this relies on the caller to set the header code
        /// before the row is added.
        /// </summary>
        public async Task InsertarRespuesta(RespuestaPrestacion_MPE respuestaPrestacion)
        {
            _contexto.RespuestaPrestacion_MPE.Add(respuestaPrestacion);

            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Copies the result codes and the details of the main, clarifying, revoking and appeal
        /// acts. Any field not listed here keeps its stored value.
        /// </summary>
        public async Task EditarRespuesta(RespuestaPrestacion_MPE respuestaPrestacion)
        {
            var _respuestaPrestacion = await _contexto.RespuestaPrestacion_MPE.FirstOrDefaultAsync(x => x.CODPRESTACIONECONOMICA == respuestaPrestacion.CODPRESTACIONECONOMICA);

            _respuestaPrestacion.CODRESULTADOSECRETARIA = respuestaPrestacion.CODRESULTADOSECRETARIA;
            _respuestaPrestacion.CODRESULTADOFOMAG = respuestaPrestacion.CODRESULTADOFOMAG;
            _respuestaPrestacion.CODACTOADMINISTRATIVO = respuestaPrestacion.CODACTOADMINISTRATIVO;
            _respuestaPrestacion.FECHAACTOADMINISTRATIVO = respuestaPrestacion.FECHAACTOADMINISTRATIVO;
            _respuestaPrestacion.NUMEROACTOADMINISTRATIVO = respuestaPrestacion.NUMEROACTOADMINISTRATIVO;
            _respuestaPrestacion.MOTIVO = respuestaPrestacion.MOTIVO;
            _respuestaPrestacion.OBSERVACIONACTO = respuestaPrestacion.OBSERVACIONACTO;
            _respuestaPrestacion.CODACTOACLARATORIO = respuestaPrestacion.CODACTOACLARATORIO;
            _respuestaPrestacion.FECHAACTOACLARATORIO = respuestaPrestacion.FECHAACTOACLARATORIO;
            _respuestaPrestacion.NUMEROACTOACLARATORIO = respuestaPrestacion.NUMEROACTOACLARATORIO;
            _respuestaPrestacion.MOTIVOACLARATORIA = respuestaPrestacion.MOTIVOACLARATORIA;
            _respuestaPrestacion.OBSERVACIONACTOACLARATORIO = respuestaPrestacion.OBSERVACIONACTOACLARATORIO;
            _respuestaPrestacion.CODACTOREVOCATORIA = respuestaPrestacion.CODACTOREVOCATORIA;
            _respuestaPrestacion.FECHAACTOREVOCATORIA = respuestaPrestacion.FECHAACTOREVOCATORIA;
            _respuestaPrestacion.NUMEROACTOREVOCATORIA = respuestaPrestacion.NUMEROACTOREVOCATORIA;
            _respuestaPrestacion.MOTIVOREVOCATORIA = respuestaPrestacion.MOTIVOREVOCATORIA;
            _respuestaPrestacion.OBSERVACIONACTOREVOCATORIA = respuestaPrestacion.OBSERVACIONACTOREVOCATORIA;
            _respuestaPrestacion.CODACTORECURSO = respuestaPrestacion.CODACTORECURSO;
            _respuestaPrestacion.FECHAACTORECURSO = respuestaPrestacion.FECHAACTORECURSO;
            _respuestaPrestacion.NUMEROACTORECURSO = respuestaPrestacion.NUMEROACTORECURSO;
            _respuestaPrestacion.MOTIVORECURSO = respuestaPrestacion.MOTIVORECURSO;
            _respuestaPrestacion.OBSERVACIONACTORECURSO = respuestaPrestacion.OBSERVACIONACTORECURSO;

            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Deletes in the reverse order of insertion, response then information then header, so
        /// rows carrying the code go before the row that issued it. A missing row is skipped, so an
        /// unknown code commits without error and changes nothing.
        /// </summary>
        public async Task EliminarAnticipo(decimal codPrestacionEconomica)
        {
            using var transaction = await _contexto.Database.BeginTransactionAsync();

            // Only the first matching row per table is removed; a second row with the same code
            // would remain.
            var respuesta = await _contexto.RespuestaPrestacion_MPE.FirstOrDefaultAsync(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);

            if (respuesta != null)
            {
                _contexto.RespuestaPrestacion_MPE.Remove(respuesta);

                await _contexto.SaveChangesAsync();
            }

            var informacion = await _contexto.PrestacionInformacion_MPE.FirstOrDefaultAsync(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);

            if (informacion != null)
            {
                _contexto.PrestacionInformacion_MPE.Remove(informacion);

                await _contexto.SaveChangesAsync();
            }

            var prestacionEconomica = await _contexto.PrestacionEconomica_MPE.FirstOrDefaultAsync(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);

            if (prestacionEconomica != null)
            {
                _contexto.PrestacionEconomica_MPE.Remove(prestacionEconomica);

                await _contexto.SaveChangesAsync();
            }

            // The three removals become permanent only here; an exception before this point rolls
            // them back when the transaction is disposed.
            await transaction.CommitAsync();
        }

        /// <summary>
        /// Returns null when no payment has this code.
        /// </summary>
        public async Task<PagoCesantia_MCL> SeleccionarPagoCesantiaAsync(decimal codPagoCesantia)
        {
            var pagoCesantia = await _contexto.PagoCesantia_MCL.FirstOrDefaultAsync(x => x.CODPAGOCESANTIA == codPagoCesantia);
            return pagoCesantia;
        }

        /// <summary>
        /// Returns one item per header matched to an employee. Rows whose employee code has no
        /// match in Empleado_MPE are dropped by the inner join.
        /// </summary>
        public async Task<List<AnticipoFiltroItem>> CargarFiltro(AnticipoFiltro filtro)
        {
            // The prestation type must always match. A zero state or entity turns that condition
            // into a comparison of the column with itself, which matches any value. Example: type
            // 2, state 0, entity 5 yields type-2 rows of entity 5 in every state.
            var query = from listadoPrestaciones in _contexto.PrestacionEconomica_MPE
                            join listadoEmpleados in _contexto.Empleado_MPE on listadoPrestaciones.CODEMPLEADO equals listadoEmpleados.CODEMPLEADO
                         where (listadoPrestaciones.CODTIPOPRESTACION == filtro.CODTIPOPRESTACION)
                               && (listadoPrestaciones.CODESTADOPRESTACION == (filtro.CODESTADOPRESTACION == 0 ? listadoPrestaciones.CODESTADOPRESTACION : filtro.CODESTADOPRESTACION))
                               && (listadoPrestaciones.CODENTIDAD == (filtro.CODENTIDAD == 0 ? listadoPrestaciones.CODENTIDAD : filtro.CODENTIDAD))
                         select new AnticipoFiltroItem
                         {
                             CODPRESTACIONECONOMICA = listadoPrestaciones.CODPRESTACIONECONOMICA,
                             FECHASOLICITUD = listadoPrestaciones.FECHASOLICITUD,
                             NUMERONURF = listadoPrestaciones.NUMERONURF,
                             CODESTADOPRESTACION = listadoPrestaciones.CODESTADOPRESTACION,
                             CODEMPLEADO = listadoEmpleados.CODEMPLEADO,
                             NOMBRECOMPLETOEMPLEADO =  listadoEmpleados.NOMBRES + " " + listadoEmpleados.APELLIDOS,
                             DOCUMENTOEMPLEADO = listadoEmpleados.NUMDOCUMENTO,
                             FECHAESTADO = listadoPrestaciones.FECHAESTADO
                         };
            // The query runs only here, in one round trip; no ordering is applied, so row order is
            // whatever the database returns.
            var resultado = await query.ToListAsync();
            return resultado;
        }



        /// <summary>
        /// Returns null when the record has no information row, for instance after
        /// EliminarAnticipo.
        /// </summary>
        public async Task<PrestacionInformacion_MPE> SeleccionarInformacionAsync(decimal codPrestacionEconomica)
        {
            var informacion = await _contexto.PrestacionInformacion_MPE.FirstOrDefaultAsync(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
            return informacion;
        }
        /// <summary>
        /// Returns null when no response row carries this code.
        /// </summary>
        public async Task<RespuestaPrestacion_MPE> SeleccionarRespuestaAsync(decimal codPrestacionEconomica)
        {
            var respuesta = await _contexto.RespuestaPrestacion_MPE.FirstOrDefaultAsync(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
            return respuesta;
        }
    }
}
