/*
 * Serves generic maintenance screens for a set of master tables through two paths. The Entity
 * Framework context taken from the motor adds, deletes and edits rows picked by a table-name
 * string or a generic type. Dapper runs SQL text against the FM connection to find tables, read
 * their column structure and run free queries. Reflection over an entity type builds VistaDinamica
 * lists that pair each property's name, type code and nullability with a value. Each Dapper method
 * opens its own DapperBD and disposes it when the method ends, while the EF methods share the one
 * context.
 */
using FendaNo.BD;
using FendaNo.BD.Contexto;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using FendaNo.Comun.Enums;
using static Microsoft.EntityFrameworkCore.DbLoggerCategory;

namespace FendaNo.BD.FM
{
    public class TablaMaestraBD : BaseBD
    {
        /// <summary>
        /// Shared by every EF method here, so entities added or removed in one call stay tracked
        /// until the next SaveChangesAsync on this context.
        /// </summary>
        private readonly FMContexto _contexto;

        public TablaMaestraBD(Motor motor) : base(motor)
        {
            _contexto = Motor.FMContexto;

        }

        /// <summary>
        /// Builds one entry per public property of T, in reflection order, with VALOR left unset.
        /// </summary>
        public List<VistaDinamica> TraerCampos<T>()
        {
            var properties = typeof(T).GetProperties();

            List<VistaDinamica> camposRetornar = new List<VistaDinamica>();

            foreach (var propiedad in properties)
            {
                // Type codes are N for Decimal, C for String and D for DateTime, with an empty
                // code otherwise. A decimal? property has the type name Nullable`1, so it gets
                // ESNULO "SI" and an empty TIPO. A string property gets "NO" because only
                // Nullable<T> names contain "Nullable".
                camposRetornar.Add(new VistaDinamica
                {
                    ESNULO = propiedad.PropertyType.Name.Contains("Nullable") ? "SI" : "NO",
                    NOMBRE = propiedad.Name,
                    TIPO = propiedad.PropertyType.Name.ToString() == "Decimal" ? "N" : propiedad.PropertyType.Name.ToString() == "String" ? "C" : propiedad.PropertyType.Name.ToString() == "DateTime" ? "D" : "",
                });
            }

            return camposRetornar;
        }

        public List<VistaDinamica> CargarCamposvistaAsync<T>() where T : class
        {
            var listaCampos = TraerCampos<T>();

            return listaCampos;
        }

        /// <summary>
        /// The table name picks the entity set and the JSON in registro is deserialized into that
        /// entity type. A name with no matching case adds nothing, so the save writes zero rows and
        /// the method returns false.
        /// </summary>
        public async Task<bool> GuardarVistaDinamica(string registro, string tabla)
        {
            switch (tabla)
            {
                case "BANCO_TFM":
                    _contexto.Banco_MFM.Add(JsonConvert.DeserializeObject<Banco_MFM>(registro));
                    break;
                case "ROL_TH":
                    _contexto.Rol_MH.Add(JsonConvert.DeserializeObject<Rol_MH>(registro));
                    break;
                case "TERCEROS_TFM":
                    _contexto.Terceros_MFM.Add(JsonConvert.DeserializeObject<Terceros_MFM>(registro));
                    break;
                case "FACTOR_TFM":
                    _contexto.Factor_MFM.Add(JsonConvert.DeserializeObject<Factor_MFM>(registro));
                    break;
                case "ALERTA_TFM":
                    _contexto.Alerta_MFM.Add(JsonConvert.DeserializeObject<Alerta_MFM>(registro));
                    break;
                case "PAGOPRESTACION_TFM":
                    _contexto.PagoPrestacion_MFM.Add(JsonConvert.DeserializeObject<PagoPrestacion_MFM>(registro));
                    break;
                case "BUSCAR_TH":
                    _contexto.Buscar_MH.Add(JsonConvert.DeserializeObject<Buscar_MH>(registro));
                    break;

            }
            // The result is true only when exactly one row was written. Any other count, including
            // extra changes pending on the shared context, gives false.
            int insercion = await _contexto.SaveChangesAsync();

            if (insercion != 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A row is removed only when campo equals the key name registered for that table in
        /// TablaMaestraEnum. Otherwise the switch adds nothing and the final save has no delete to
        /// send.
        /// </summary>
        public async Task EliminarRegistroTablaDinamica(string campo, string valor, string tabla)
        {
            switch (tabla)
            {
                case "BANCO_TFM":
                    // Numeric keys are parsed from valor, so a non-numeric valor such as "abc"
                    // throws a FormatException before any query runs.
                    if (campo == TablaMaestraEnum.Banco_MFM.Nombre)
                        _contexto.Banco_MFM.Remove(_contexto.Banco_MFM.FirstOrDefault(x => x.CODBANCO == decimal.Parse(valor)));
                    break;
                case "ROL_TH":
                    if (campo == TablaMaestraEnum.Rol_MH.Nombre)
                        _contexto.Rol_MH.Remove(_contexto.Rol_MH.FirstOrDefault(x => x.ROL == valor));
                    break;
                case "TERCEROS_TFM":
                    if (campo == TablaMaestraEnum.Terceros_MFM.Nombre)
                        _contexto.Terceros_MFM.Remove(_contexto.Terceros_MFM.FirstOrDefault(x => x.CODTERCERO == decimal.Parse(valor)));
                    break;
                case "FACTOR_TFM":
                    if (campo == TablaMaestraEnum.Factor_MFM.Nombre)
                        _contexto.Factor_MFM.Remove(_contexto.Factor_MFM.FirstOrDefault(x => x.CODFACTOR == valor));
                    break;
                case "ALERTA_TFM":
                    if (campo == TablaMaestraEnum.Alerta_MFM.Nombre)
                        _contexto.Alerta_MFM.Remove(_contexto.Alerta_MFM.FirstOrDefault(x => x.CODALERTA == valor));
                    break;
                case "PAGOPRESTACION_TFM":
                    if (campo == TablaMaestraEnum.PagoPrestacion_MFM.Nombre)
                        _contexto.PagoPrestacion_MFM.Remove(_contexto.PagoPrestacion_MFM.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == Convert.ToDecimal(valor)));
                    break;
                case "BUSCAR_TH":
                    if (campo == TablaMaestraEnum.Buscar_MH.Nombre)
                        _contexto.Buscar_MH.Remove(_contexto.Buscar_MH.FirstOrDefault(x => x.CODBUSCAR == valor));
                    break;
            }
            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Every matching row writes its values into the same list of fields, so the list ends with
        /// the values of the last row. An empty result leaves every VALOR unset. A property value
        /// of null becomes an empty string.
        /// </summary>
        public async Task<List<VistaDinamica>> TraerRegistroVistaDinamica<T>(Expression<Func<T, bool>> filtro, string campoID, string valid = null) where T : class
        {
            var consulta = await _contexto.Set<T>().Where(filtro).ToListAsync();
            var vistaDinamica = TraerCampos<T>();

            foreach (var registro in consulta) {
                foreach (var item in vistaDinamica) {
                    var type = registro.GetType();

                    var property = type.GetProperty(item.NOMBRE);

                    if (property == null) throw new ApplicationException("No existe la columna con nombre: " + item.NOMBRE);

                    item.VALOR = property.GetValue(registro)?.ToString() ?? "";
                }
            }

            // Two marker entries follow the real fields, carrying the id being edited and the name
            // of the key field for the caller.
            vistaDinamica.Add(new VistaDinamica {
                NOMBRE = "idEditar",
                VALOR = valid
            });

            vistaDinamica.Add(new VistaDinamica {
                NOMBRE = "campoID",
                VALOR = campoID
            });

            return vistaDinamica;
        }

        /// <summary>
        /// Every public property of the loaded row is overwritten with the value from the JSON. A
        /// property absent from the JSON therefore receives the default of its type rather than
        /// keeping its stored value.
        /// </summary>
        public async Task EditarRegistroTablaDinamica<T>(Expression<Func<T, bool>> filtro, string registro) where T : class
        {
            var consulta = await _contexto.Set<T>().Where(filtro).FirstOrDefaultAsync();

            var registroEditar = JsonConvert.DeserializeObject<T>(registro);

            var properties = typeof(T).GetProperties();

            foreach (var property in properties) {
                var valorPropiedad = property.GetValue(registroEditar);

                property.SetValue(consulta, valorPropiedad);
            }

            // Update marks the whole entity as modified, so the save writes all its columns.
            _contexto.Update(consulta);

            await _contexto.SaveChangesAsync();
        }

        public async Task<List<Tabla_M>> BuscarTabla(string nombreTabla)
        {
            using var dapperBD = new DapperBD(Motor, Motor.CadenaConexionFM);

            // The search is case-insensitive and matches anywhere in the table name. For example,
            // "banco" becomes LIKE '%BANCO%'. Single quotes are doubled so the text stays inside
            // the SQL string literal.
            var query = @$"SELECT TM.CODTABLA, TM.TABLA
                FROM TABLAMAESTRA2_TFM TM
                WHERE UPPER(TM.TABLA) LIKE '%{nombreTabla.ToUpperInvariant().Replace("'", "''")}%'
                ORDER BY TM.TABLA";

            var queryResult = await dapperBD.SeleccionarLista<Tabla_M>(query);

            return queryResult.ToList();
        }

        public async Task<List<TablaColumna_M>> CargarEstructuraTabla(string nombreTabla)
        {
            using var dapperBD = new DapperBD(Motor, Motor.CadenaConexionFM);

            // Reads Oracle's USER_TAB_COLS for the named table in column order. The left join
            // brings in only primary-key constraints ('P'), so non-key columns come back with null
            // CONSTRAINT_NAME and POSITION, and key columns carry their position in the key.
            var query = @$"SELECT UTC.TABLE_NAME, UTC.COLUMN_NAME, UTC.DATA_TYPE, UTC.DATA_LENGTH, UTC.NULLABLE, UCC.CONSTRAINT_NAME, UCC.POSITION, UCC.CONSTRAINT_TYPE
                FROM USER_TAB_COLS UTC
                LEFT JOIN (
                    SELECT UCC.TABLE_NAME, UCC.COLUMN_NAME, UCC.CONSTRAINT_NAME, UCC.POSITION, UC.CONSTRAINT_TYPE
                    FROM USER_CONS_COLUMNS UCC
                    INNER JOIN USER_CONSTRAINTS UC ON UCC.TABLE_NAME = UC.TABLE_NAME AND UCC.CONSTRAINT_NAME = UC.CONSTRAINT_NAME AND UC.CONSTRAINT_TYPE = 'P'
                    WHERE UCC.POSITION IS NOT NULL
                ) UCC ON UTC.TABLE_NAME = UCC.TABLE_NAME AND UTC.COLUMN_NAME = UCC.COLUMN_NAME
                WHERE UPPER(UTC.TABLE_NAME) = '{nombreTabla.ToUpperInvariant().Replace("'", "''")}'
                ORDER BY UTC.COLUMN_ID";

            var queryResult = await dapperBD.SeleccionarLista<TablaColumna_M>(query);

            return queryResult.ToList();
        }

        /// <summary>
        /// Runs the given SQL text as written and returns each row as a column-name-to-value
        /// dictionary.
        /// </summary>
        public async Task<List<IDictionary<string, object>>> SeleccionarRegistroLista(string query)
        {
            using var dapperBD = new DapperBD(Motor, Motor.CadenaConexionFM);

            List<IDictionary<string, object>> lista = await dapperBD.SeleccionarListaDinamica(query);

            return lista;
        }

        /// <summary>
        /// Runs the given SQL text and returns a single row as a dictionary. DapperBD decides what
        /// comes back when no row or several rows match.
        /// </summary>
        public async Task<IDictionary<string, object>> SeleccionarRegistro(string query)
        {
            using var dapperBD = new DapperBD(Motor, Motor.CadenaConexionFM);

            IDictionary<string, object> registro = await dapperBD.SeleccionarRegistroDinamico(query);

            return registro;
        }

        /// <summary>
        /// Runs SQL text that returns no rows on a fresh connection, outside the shared EF context
        /// and its pending changes.
        /// </summary>
        public async Task EjecutarQuery(string query)
        {
            using var dapperBD = new DapperBD(Motor, Motor.CadenaConexionFM);

            await dapperBD.EjecutarQuery(query);
        }
    }
}
