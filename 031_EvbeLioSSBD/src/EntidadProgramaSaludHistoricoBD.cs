/*
 * Reads, upserts and deletes historical balance records of a health program entity, keyed by the
 * pair of sequence number and entity code, through one Entity Framework context. Both read methods
 * join each record to the month table to add the month name. Guardar either updates the matching
 * tracked row or inserts the form with a sequence number it computes. Eliminar removes a matching
 * row. Dispose releases the connection and the context, so no method can be used after disposal.
 */
#region Directivas
using EvbeLio.SS.BD.Contexto;
using EvbeLio.SS.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Data.Entity;
#endregion

namespace EvbeLio.SS.BD
{
    /// <summary> 
    /// Proyecto: Productividad
    /// Nombre: EntidadProgramaSaludHistoricoBD
    /// </summary>
    public class EntidadProgramaSaludHistoricoBD : EVROLIN.HG.BD.BaseBD
    {
        private IDbConnection _connection;
        /// <summary>
        /// The same context serves every call on this instance, so a SaveChangesAsync in Guardar or
        /// Eliminar also writes any other change still tracked from earlier calls.
        /// </summary>
        private BDContextoRecobro _contexto;
        private bool _esHumanoEl;


        /// <summary>
        /// Creates the connection and context from the engine given to the base class, leaving
        /// _esHumanoEl false.
        /// </summary>
        public EntidadProgramaSaludHistoricoBD(EVROLIN.HG.BD.Motor motorBd) : base(motorBd)
        {
            _connection = Motor.CrearConnection();
            _contexto = new BDContextoRecobro(Motor);
            this._esHumanoEl = false;
        }

        /// <summary>
        /// Same setup as the other constructor, but stores the given _esHumanoEl flag.
        /// </summary>
        public EntidadProgramaSaludHistoricoBD(EVROLIN.HG.BD.Motor motorBd, bool esHumanoEl) : base(motorBd)
        {
            _connection = Motor.CrearConnection();
            _contexto = new BDContextoRecobro(Motor);
            this._esHumanoEl = esHumanoEl;
        }


        /// <summary>
        /// Resources are released only when disposing is true, but the fields are cleared either
        /// way, so a later call fails with a null reference.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _connection.Dispose();
                _contexto.Dispose();
            }
            _connection = null;
            _contexto = null;
            base.Dispose(disposing);
        }


        /// <summary>
        /// The inner join drops records whose CODMES has no row in the month table. For such a
        /// record this returns null, just as it does when no record matches the key.
        /// </summary>
        public async Task<EntidadProgramaSaludHistoricoModelView> ObtenerEntidadProgramaSaludHistorico(decimal secuenciaHistorico, decimal codEntidadProgramaSalud)
        {

            var consulResult = await (from a in _contexto.EntidadProgramaSaludHistorico_MSS
                                      join m in _contexto.Mes_MSS on a.CODMES equals m.CODMES

                                      where a.SECUENCIAHISTORICO == secuenciaHistorico && a.CODENTIDADPROGRAMASALUD ==  codEntidadProgramaSalud
                               
                                      select new EntidadProgramaSaludHistoricoModelView()
                                      {
                                          CodEntidadProgramaSalud = a.CODENTIDADPROGRAMASALUD,
                                          FechaInsercion = a.FECHAINSERCION,
                                          SecuenciaHistorico = a.SECUENCIAHISTORICO,
                                          Usuario = a.USUARIO,
                                          SaldoRecobroIncapacidad = a.SALDORECOBROINCAPACIDAD,
                                          SaldoRecobroLicencia = a.SALDORECOBROLICENCIA,
                                          SaldoAcumulado = a.SALDOACUMULADO,
                                          Mes = m.MES,
                                          CodMes = a.CODMES,
                                          Anio = a.ANIO,
                                      }).FirstOrDefaultAsync();

            return consulResult;
        }

        /// <summary>
        /// Returns every record of one entity in an unspecified order, with the same month-join
        /// filtering. An entity with no records gives an empty list.
        /// </summary>
        public async Task<List<EntidadProgramaSaludHistoricoModelView>> ObtenerTodosPorEntidadSalud(decimal codEntidadProgramaSalud)
        {


            var consulResult = await (from a in _contexto.EntidadProgramaSaludHistorico_MSS
                                      join m in _contexto.Mes_MSS on a.CODMES equals m.CODMES

                                      where a.CODENTIDADPROGRAMASALUD == codEntidadProgramaSalud

                                      select new EntidadProgramaSaludHistoricoModelView()
                                      {
                                          
                                          CodEntidadProgramaSalud = a.CODENTIDADPROGRAMASALUD,
                                          FechaInsercion = a.FECHAINSERCION,
                                          SecuenciaHistorico = a.SECUENCIAHISTORICO,
                                          Usuario = a.USUARIO,
                                          SaldoRecobroIncapacidad = a.SALDORECOBROINCAPACIDAD,
                                          SaldoRecobroLicencia = a.SALDORECOBROLICENCIA,
                                          SaldoAcumulado = a.SALDOACUMULADO,
                                          CodMes = a.CODMES,
                                          Mes = m.MES,
                                          Anio = a.ANIO,


                                      }).ToListAsync();

            return consulResult;
        }



        public async Task<EntidadProgramaSaludHistorico_MSS> Guardar(EntidadProgramaSaludHistorico_MSS form)
        {


            EntidadProgramaSaludHistorico_MSS entidadProgramaSaludHistorico_MSS = null;
            // Stays 1 when a nonzero sequence finds no row. For example, SECUENCIAHISTORICO 7 with
            // no stored match is inserted as sequence 1.
            decimal prioridad = 1;

            // Se actualiza la Entidad Programa Salud Historico si existe, si no se guarda como nueva.
            if (form.SECUENCIAHISTORICO != 0)
            {
                entidadProgramaSaludHistorico_MSS = await _contexto.EntidadProgramaSaludHistorico_MSS.FirstOrDefaultAsync(x => x.SECUENCIAHISTORICO == form.SECUENCIAHISTORICO && x.CODENTIDADPROGRAMASALUD == form.CODENTIDADPROGRAMASALUD);
            }
            else
            {
                // A zero sequence marks a new record. Its sequence comes from Consecutivo over
                // SECUENCIAHISTORICO, limited to rows of the same entity code.
                prioridad = await _contexto.EntidadProgramaSaludHistorico_MSS.Consecutivo(x => x.SECUENCIAHISTORICO, x => x.CODENTIDADPROGRAMASALUD == form.CODENTIDADPROGRAMASALUD);
            }



            // A null here covers both a new record and a nonzero sequence that matched nothing. In
            // both cases the form itself is attached as Added.
            if (entidadProgramaSaludHistorico_MSS == null)
            {
                form.SECUENCIAHISTORICO = prioridad;
                _contexto.Entry(form).State = EntityState.Added;

            }
            else
            {
                // The entity is tracked from the lookup above, so setting its properties is enough
                // for SaveChangesAsync to issue an update.
                entidadProgramaSaludHistorico_MSS.CODENTIDADPROGRAMASALUD = form.CODENTIDADPROGRAMASALUD;
                entidadProgramaSaludHistorico_MSS.FECHAINSERCION = form.FECHAINSERCION;
                entidadProgramaSaludHistorico_MSS.SECUENCIAHISTORICO = form.SECUENCIAHISTORICO;
                entidadProgramaSaludHistorico_MSS.USUARIO = form.USUARIO;
                entidadProgramaSaludHistorico_MSS.SALDORECOBROINCAPACIDAD = form.SALDORECOBROINCAPACIDAD;
                entidadProgramaSaludHistorico_MSS.SALDORECOBROLICENCIA = form.SALDORECOBROLICENCIA;
                entidadProgramaSaludHistorico_MSS.SALDOACUMULADO = form.SALDOACUMULADO;
                entidadProgramaSaludHistorico_MSS.CODMES = form.CODMES;
                entidadProgramaSaludHistorico_MSS.ANIO = form.ANIO;
            }
           
            await _contexto.SaveChangesAsync();

            // On update the caller gets back its own form, not the tracked entity. On insert the
            // form carries the assigned sequence.
            return form;

        }

        public async Task<bool> Eliminar(decimal secuenciaHistorico, decimal codEntidadProgramaSalud)
        {


            EntidadProgramaSaludHistorico_MSS entidadProgramaSaludHistorico_MSS = null;

            // A zero sequence skips the lookup, so nothing is removed.
            if (secuenciaHistorico != 0) entidadProgramaSaludHistorico_MSS = await _contexto.EntidadProgramaSaludHistorico_MSS.FirstOrDefaultAsync(x => x.SECUENCIAHISTORICO == secuenciaHistorico && x.CODENTIDADPROGRAMASALUD == codEntidadProgramaSalud);

            if (entidadProgramaSaludHistorico_MSS != null)
            {
                _contexto.EntidadProgramaSaludHistorico_MSS.Remove(entidadProgramaSaludHistorico_MSS);
            }

            // True when at least one row was written. With nothing removed it is false, unless
            // other changes were pending on the shared context.
            return await _contexto.SaveChangesAsync() > 0;


        }





    }
}
