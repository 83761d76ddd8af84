/*
 * Reads and writes digital-data records, their functionalities and repositories through an entity
 * context built from the motor passed in. Each instance owns one context, created in the
 * constructor and disposed with the instance, so all methods share its change tracking and should
 * not run at the same time on one instance. Inserts take the next key from the current maximum.
 * Updates and deletes first load the tracked row by key and do nothing when it is absent. Several
 * operations come as async and blocking pairs that query the same way.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using EvbeLio.HG.Modelo;
using System.Data.Entity;
using EVROLIN.HG.BD.Contexto;

namespace EVROLIN.HG.BD
{
    public class DatoDigitalBD : BaseBD
    {
        /// <summary>
        /// Owned by this instance and released only when Dispose runs with disposing true.
        /// </summary>
        private readonly HGContexto _HGContexto;

        public DatoDigitalBD(Motor motor) : base(motor)
        {
            _HGContexto = new HGContexto(motor);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _HGContexto.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Returns every link row for the functionality, or an empty list when there are none.
        /// </summary>
        public async Task<List<DatoDigXFuncionalidad_MH>> SeleccionarDatoDigXFuncionalidadListaAsync(decimal codFuncionalidad)
        {
            return await _HGContexto.DatoDigXFuncionalidad_MH
                                    .Where(x => x.CODFUNCIONALIDAD == codFuncionalidad)
                                    .ToListAsync();
        }

        public async Task<List<DatoDigitalDocumento>> CargarListaAsync(decimal codFuncionalidad, string referencia)
        {
            var funcinalidad = await _HGContexto
                .Funcionalidad_MH
                .FirstOrDefaultAsync(ps => ps.CODFUNCIONALIDAD == codFuncionalidad);

            var listaDatoDig = new List<DatoDigitalDocumento> { };
            return listaDatoDig;
        }

        public async Task<List<DatoDigitalDocumento>> CargarLista3Async(decimal codFuncionalidad, decimal codMotivo,string referencia)
        {
            var funcinalidad = await _HGContexto
                .Funcionalidad_MH
                .FirstOrDefaultAsync(ps => ps.CODFUNCIONALIDAD == codFuncionalidad);

            var listaDatoDig = new List<DatoDigitalDocumento>{ };
            return listaDatoDig;
        }

        /// <summary>
        /// Inner join on CODREPOSITORIO, so the result is null both when the functionality doesn't
        /// exist and when its repository code matches no repository.
        /// </summary>
        public async Task<Repositorio_MH> ObtenerRepositorio(decimal codFuncionalidad)
        {
            var query =
               from c in _HGContexto.Funcionalidad_MH
               join r in _HGContexto.Repositorio_MH on c.CODREPOSITORIO equals r.CODREPOSITORIO
               where c.CODFUNCIONALIDAD == codFuncionalidad
               select r;

            return await query.FirstOrDefaultAsync();
        }

        /// <summary>
        /// Same query as ObtenerRepositorio, but it blocks the calling thread.
        /// </summary>
        public Repositorio_MH ObtenerRepositorioSync(decimal codFuncionalidad)
        {
            var query =
                from c in _HGContexto.Funcionalidad_MH
                join r in _HGContexto.Repositorio_MH on c.CODREPOSITORIO equals r.CODREPOSITORIO
                where c.CODFUNCIONALIDAD == codFuncionalidad
                select r;

            return  query.FirstOrDefault();
        }

        public async Task InsertarAsync(DatoDigital_MH modelo)
        {

            // The new key is the current maximum CODDATODIGITAL plus one, or 1 on an empty table;
            // for example, a maximum of 41 gives 42.
            decimal SecNro;
            SecNro = 0;
            // Max on an empty set throws for a non-nullable decimal, so Any is checked first.
            if (await _HGContexto.DatoDigital_MH.AnyAsync())
                SecNro = _HGContexto.DatoDigital_MH.Max(x => x.CODDATODIGITAL);
                // Runs in both cases, and any key already set on modelo is overwritten.
                modelo.CODDATODIGITAL = ++SecNro;

            _HGContexto.DatoDigital_MH.Add(modelo);
            await _HGContexto.SaveChangesAsync();

        }

        public void Insertar(DatoDigital_MH modelo)
        {

            decimal SecNro;
            SecNro = 0;
            // Same key rule as InsertarAsync, run synchronously.
            if (_HGContexto.DatoDigital_MH.Any())
                SecNro = _HGContexto.DatoDigital_MH.Max(x => x.CODDATODIGITAL);
            modelo.CODDATODIGITAL = ++SecNro;

            _HGContexto.DatoDigital_MH.Add(modelo);
            _HGContexto.SaveChanges();

        }

        public async Task ActualizarAsync(DatoDigital_MH modelo)
        {
            // Loading the tracked entity means only the copied fields are written on save. An
            // unknown key is ignored without error.
            var item = await _HGContexto.DatoDigital_MH.FirstOrDefaultAsync(x => x.CODDATODIGITAL == modelo.CODDATODIGITAL);
            if (item != null)
            {
                item.NOMBRE = modelo.NOMBRE;
                item.NUEVONOMBRE = modelo.NUEVONOMBRE;
                item.ARCHIVO = modelo.ARCHIVO;
                item.CUMPLE = modelo.CUMPLE;
                item.OBSERVACIONES = modelo.OBSERVACIONES;
                await _HGContexto.SaveChangesAsync();
            }
        }
        /// <summary>
        /// Copies only NOMBRE, NUEVONOMBRE and ARCHIVO. The async version also copies CUMPLE and
        /// OBSERVACIONES.
        /// </summary>
        public void Actualizar(DatoDigital_MH modelo)
        {
            var item = _HGContexto.DatoDigital_MH.FirstOrDefault(x => x.CODDATODIGITAL == modelo.CODDATODIGITAL);
            if (item != null)
            {
                item.NOMBRE = modelo.NOMBRE;
                item.NUEVONOMBRE = modelo.NUEVONOMBRE;
                item.ARCHIVO = modelo.ARCHIVO;
                _HGContexto.SaveChanges();
            }
        }
        /// <summary>
        /// Deleting a key that no longer exists is a no-op.
        /// </summary>
        public async Task EliminarAsync(decimal codDatoDigital)
        {
            var item = await _HGContexto.DatoDigital_MH.FirstOrDefaultAsync(x => x.CODDATODIGITAL == codDatoDigital);
            if (item != null)
            {
                _HGContexto.DatoDigital_MH.Remove(item);
                await _HGContexto.SaveChangesAsync();
            }
        }
        /// <summary>
        /// Both the functionality and the reference must match for a row to be returned.
        /// </summary>
        public async Task<List<DatoDigital_MH>> CargarListaDatoDigitalAsync(decimal codFuncionalidad, string referencia)
        {
            return await _HGContexto.DatoDigital_MH
                .Where(x => x.CODFUNCIONALIDAD == codFuncionalidad && x.REFERENCIA == referencia)
                .ToListAsync();
        }

        /// <summary>
        /// Returns null when no functionality has this code.
        /// </summary>
        public async Task<Funcionalidad_MH> ObtenerPorCodFuncionalidad(decimal codFuncionalidad)
        {
            Funcionalidad_MH funcinalidad =  await _HGContexto
                .Funcionalidad_MH
                .FirstOrDefaultAsync(x => x.CODFUNCIONALIDAD == codFuncionalidad);


            return funcinalidad;
        }
    }
}
