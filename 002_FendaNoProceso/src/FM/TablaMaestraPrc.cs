/*
 * Builds and runs SQL text to list, read, insert, update and delete rows of tables named at run
 * time, and passes typed view calls straight through to TablaMaestraBD. The by-name operations
 * first load the table's columns with CargarEstructuraTabla. Primary-key columns (CONSTRAINT_TYPE
 * "P", ordered by POSITION) are matched to a comma-separated key string. ObtenerValorParaQuery
 * turns each value into a SQL literal by DATA_TYPE, and ObtenerValorParaVista turns stored values
 * back into display text. Only CHAR, VARCHAR, VARCHAR2, NUMBER and DATE columns are handled; any
 * other type throws ApplicationException.
 */
using FendaNo.BD;
using FendaNo.BD.FM;
using FendaNo.Comun;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace FendaNo.Proceso.FM
{
    public class TablaMaestraPrc
    {
        /// <summary>
        /// Created once per instance from the given Motor; every query and pass-through call in
        /// this class goes through it.
        /// </summary>
        private readonly TablaMaestraBD _tablaMaestraBD;

        public TablaMaestraPrc(Motor motor)
        {
            _tablaMaestraBD = new TablaMaestraBD(motor);
        }
        public List<VistaDinamica> TraerCampos<T>() where T : class
        {
            return _tablaMaestraBD.TraerCampos<T>();
        }
        public List<VistaDinamica> CargarCamposvistaAsync<T>() where T : class
        {
            return _tablaMaestraBD.CargarCamposvistaAsync<T>();
        }
        /// <summary>
        /// Returns true only after the save has finished; a failure in TablaMaestraBD surfaces as
        /// an exception, not as false.
        /// </summary>
        public async Task<bool> GuardarVistaDinamica(string registro,string tabla)
        {
            await _tablaMaestraBD.GuardarVistaDinamica(registro, tabla);
            return true;
        }
        public async Task<bool> EliminarRegistroTablaDinamica(string campo, string valor, string tabla)
        {
            await _tablaMaestraBD.EliminarRegistroTablaDinamica(campo,valor,tabla);
            return true;
        }
        /// <summary>
        /// valId is optional and is handed on unchanged, null included, together with the filter
        /// expression and campoID.
        /// </summary>
        public async Task<List<VistaDinamica>> TraerRegistroVistaDinamica<T>(Expression<Func<T, bool>> filtro,string campoID,string valId =null) where T : class
        {
            return await _tablaMaestraBD.TraerRegistroVistaDinamica<T>(filtro, campoID,valId);
        }
        public async Task EditarRegistroTablaDinamica<T>(Expression<Func<T, bool>> filtro,string registro) where T : class
        {
            await _tablaMaestraBD.EditarRegistroTablaDinamica<T>(filtro, registro);
        }

        public async Task<List<Tabla_M>> BuscarTabla(string nombreTabla)
        {
            return await _tablaMaestraBD.BuscarTabla(nombreTabla);
        }

        /// <summary>
        /// A blank or whitespace-only name is rejected here, before any database call, so every
        /// caller below inherits this check.
        /// </summary>
        public async Task<List<TablaColumna_M>> CargarEstructuraTabla(string nombreTabla)
        {
            if (String.IsNullOrWhiteSpace(nombreTabla)) throw new ApplicationException("El nombre de la tabla no es válido");

            return await _tablaMaestraBD.CargarEstructuraTabla(nombreTabla);
        }

        /// <summary>
        /// Returns at most 200 rows, each as a column-name-to-value dictionary, listing the columns
        /// in the order the structure query gives them.
        /// </summary>
        public async Task<List<IDictionary<string, object>>> CargarFiltro(string nombreTabla, string filtro)
        {
            var tablaColumnaLista = await CargarEstructuraTabla(nombreTabla);
            // An empty column list means the table could not be described, so no SELECT is built
            // for it.
            if (tablaColumnaLista == null || !tablaColumnaLista.Any()) throw new ApplicationException("No se pudo cargar la información de la tabla " + nombreTabla);

            // ValidarFiltro returns true when it finds a forbidden keyword, so true here means the
            // filter is rejected; a blank filter skips the check.
            if (!String.IsNullOrWhiteSpace(filtro) && ValidarFiltro(filtro)) throw new ApplicationException("El filtro no pudo ser procesado");

            var columnas = tablaColumnaLista.Select(x => x.COLUMN_NAME);
            // The inner SELECT applies the filter and the outer one applies ROWNUM, so the 200-row
            // cap counts filtered rows; a blank filter becomes "1 = 1".
            string query = $@"SELECT * FROM (
                SELECT {String.Join(", ", columnas)}
                FROM {nombreTabla}
                WHERE {(!String.IsNullOrWhiteSpace(filtro) ? filtro : "1 = 1")} )
                WHERE ROWNUM <= 200";

            return await _tablaMaestraBD.SeleccionarRegistroLista(query);
        }

        /// <summary>
        /// Returns the table's structure list with VALOR filled from the row whose primary key
        /// matches valoresLlave; columns that come back null keep whatever VALOR they had.
        /// </summary>
        public async Task<List<TablaColumna_M>> CargarParaEditar(string nombreTabla, string valoresLlave)
        {
            var tablaColumnaLista = await CargarEstructuraTabla(nombreTabla);
            if (tablaColumnaLista == null || !tablaColumnaLista.Any()) throw new ApplicationException("No se pudo cargar la información de la tabla " + nombreTabla);

            var columnas = tablaColumnaLista.Select(x => x.COLUMN_NAME);

            var camposLlave = tablaColumnaLista.Where(x => x.CONSTRAINT_TYPE == "P").OrderBy(x => x.POSITION).ToList();
            // The key string is split at every comma, so "10,ABC" gives two values and needs
            // exactly two key columns.
            var valoresList = valoresLlave.Split(',').ToList();
            if (camposLlave == null || !camposLlave.Any() || camposLlave.Count() != valoresList.Count)
                throw new ApplicationException("No fue posible construir la llave del registro a editar");

            var whereList = new List<string>();
            string valor = "";
            // Values pair with key columns by POSITION order; for ID NUMBER and COD VARCHAR2,
            // "10,ABC" yields "ID = 10 AND COD = 'ABC'".
            for (int i = 0; i < camposLlave.Count; i++)
            {
                valor = ObtenerValorParaQuery(camposLlave[i].COLUMN_NAME, camposLlave[i].DATA_TYPE, camposLlave[i].NULLABLE, valoresList[i]);
                whereList.Add(camposLlave[i].COLUMN_NAME + " = " + valor);
            }
            var where = String.Join(" AND ", whereList.Select(x => x));

            string query = $@"SELECT {String.Join(", ", columnas)}
                FROM {nombreTabla}
                WHERE {where}";

            var registroValores = await _tablaMaestraBD.SeleccionarRegistro(query);

            foreach (var item in tablaColumnaLista)
            {
                if (registroValores[item.COLUMN_NAME] != null)
                {
                    item.VALOR = ObtenerValorParaVista(item.DATA_TYPE, registroValores[item.COLUMN_NAME].ToString());
                }
            }

            return tablaColumnaLista;
        }

        /// <summary>
        /// Every column's value is converted before the mode is checked, so a null in a
        /// non-nullable column or a bad number throws even when Modo is unsupported.
        /// </summary>
        public async Task EditarTabla(TablaMaestraEditar2ViewModel modelo)
        {
            var valoresQuery = new Dictionary<string, string>();
            string valor = "";

            foreach (var item in modelo.TablaColumnaLista)
            {
                valor = ObtenerValorParaQuery(item.COLUMN_NAME, item.DATA_TYPE, item.NULLABLE, item.VALOR);
                // Dictionary.Add throws ArgumentException if two entries share a COLUMN_NAME.
                valoresQuery.Add(item.COLUMN_NAME, valor);
            }

            // Mode "I" inserts every column of the list; mode "U" sets the non-key columns and
            // matches the row on the key columns.
            if (modelo.Modo == "I")
            {
                var columnas = String.Join(", ", modelo.TablaColumnaLista.Select(x => x.COLUMN_NAME));
                var valores = String.Join(", ", valoresQuery.Select(x => x.Value));

                string query = $@"INSERT INTO {modelo.NombreTabla} ({columnas}) VALUES ({valores})";

                await _tablaMaestraBD.EjecutarQuery(query);
            }
            else if (modelo.Modo == "U")
            {
                var camposLlave = modelo.TablaColumnaLista.Where(x => x.CONSTRAINT_TYPE == "P").OrderBy(x => x.POSITION)
                    .Select(x => x.COLUMN_NAME);
                // Key columns are left out of SET and used only in WHERE, so an update never
                // changes the primary key.
                var valores = String.Join(", ", valoresQuery.Where(x => !camposLlave.Contains(x.Key)).Select(x => x.Key + " = " + x.Value));
                var where = String.Join(" AND ", valoresQuery.Where(x => camposLlave.Contains(x.Key)).Select(x => x.Key + " = " + x.Value));

                string query = $@"UPDATE {modelo.NombreTabla} SET {valores} WHERE {where}";

                await _tablaMaestraBD.EjecutarQuery(query);
            }
            else
            {
                throw new ApplicationException("El modo " + modelo.Modo + " no esta soportado");
            }
        }

        /// <summary>
        /// Builds its WHERE clause the same way as CargarParaEditar and deletes the row it matches.
        /// </summary>
        public async Task EliminarRegistro(string nombreTabla, string valoresLlave)
        {
            var tablaColumnaLista = await CargarEstructuraTabla(nombreTabla);
            if (tablaColumnaLista == null || !tablaColumnaLista.Any()) throw new ApplicationException("No se pudo cargar la información de la tabla " + nombreTabla);

            var camposLlave = tablaColumnaLista.Where(x => x.CONSTRAINT_TYPE == "P").OrderBy(x => x.POSITION).ToList();
            var valoresList = valoresLlave.Split(',').ToList();
            if (camposLlave == null || !camposLlave.Any() || camposLlave.Count() != valoresList.Count)
                throw new ApplicationException("No fue posible construir la llave del registro a eliminar");

            var whereList = new List<string>();
            string valor = "";
            for (int i = 0; i < camposLlave.Count; i++)
            {
                valor = ObtenerValorParaQuery(camposLlave[i].COLUMN_NAME, camposLlave[i].DATA_TYPE, camposLlave[i].NULLABLE, valoresList[i]);
                whereList.Add(camposLlave[i].COLUMN_NAME + " = " + valor);
            }
            var where = String.Join(" AND ", whereList.Select(x => x));
            string query = @$"DELETE FROM " + nombreTabla + @"
                WHERE " + where;

            await _tablaMaestraBD.EjecutarQuery(query);
        }

        /// <summary>
        /// Uppercases the filter first so the match ignores case; \b needs whole words, so
        /// "SELECTED" passes but "select x" does not.
        /// </summary>
        private bool ValidarFiltro(string filtro)
        {
            filtro = filtro.ToUpperInvariant();
            if (System.Text.RegularExpressions.Regex.IsMatch(filtro, @"\b(SELECT|INSERT|UPDATE|DELETE|CREATE|DROP|ALTER|EXEC)\b"))
                return true;

            return false;
        }

        /// <summary>
        /// Returns SQL literal text, not a parameter: "NULL" for blank input where allowed, quoted
        /// text for character types, the digits as given for NUMBER, and a date expression built by
        /// Util for DATE.
        /// </summary>
        private string ObtenerValorParaQuery(string nombreColumna, string tipoDato, string puedeSerNulo, string valor)
        {
            // Blank input counts as null, so whitespace-only text in a column with NULLABLE "N" is
            // rejected with the column name.
            if ((string.IsNullOrWhiteSpace(valor)) && puedeSerNulo == "N") throw new ApplicationException("El campo " + nombreColumna + " no admite valores nulos");

            if (String.IsNullOrWhiteSpace(valor)) return "NULL";
            else if (tipoDato == "CHAR" || tipoDato == "VARCHAR" || tipoDato == "VARCHAR2")
            {
                // Single quotes are doubled inside the literal, so O'Brien becomes 'O''Brien'.
                return "'" + valor.Replace("'", "''") + "'";
            }
            else if (tipoDato == "NUMBER")
            {
                if (!Util.ValidarNumero(valor)) throw new ApplicationException("El valor de la columna " + nombreColumna + " no es un número válido"); ;

                return valor;
            }
            else if (tipoDato == "DATE")
            {
                if (!Util.ValidarFechaDataPicker(valor)) throw new ApplicationException("El valor de la columna " + nombreColumna + " no es una fecha válida");
                var valorFecha = Util.ObtenerFechaDataPicker(valor);
                var valorEnQuery = Util.ConvertirAFechaParaQuery(valorFecha);

                return valorEnQuery;
            }
            else throw new ApplicationException("El tipo de dato " + tipoDato + " no esta soportado");
        }

        /// <summary>
        /// Reverses ObtenerValorParaQuery for display: blank becomes "", text and numbers pass
        /// through, and dates are shown as short dates.
        /// </summary>
        private string ObtenerValorParaVista(string tipoDato, string valor)
        {
            if (String.IsNullOrWhiteSpace(valor)) return "";
            else if (tipoDato == "CHAR" || tipoDato == "VARCHAR" || tipoDato == "VARCHAR2")
            {
                return valor;
            }
            else if (tipoDato == "NUMBER")
            {
                return valor;
            }
            else if (tipoDato == "DATE")
            {
                var fecha = Util.ObtenerFecha(valor);
                // ToShortDateString follows the current culture, so the shown date format depends
                // on the server's settings.
                var valorEnVista = fecha.ToShortDateString();
                return valorEnVista;
            }
            else throw new ApplicationException("El tipo de dato " + tipoDato + " no esta soportado");
        }

    }
}
