/*
 * Manages metas (a code plus a description) and their validity periods per dependency, each
 * running from a start date to an optional end date. Deletes and end-date updates find a relation
 * by meta, dependency and start date. Insertar and Actualizar run Validar and then
 * ValidarSolapamiento, which rejects a period that overlaps another one for the same meta and
 * dependency, before writing the relation. CargarDatos fills the original key fields that
 * Actualizar needs. Most reads share one MetaDependenciaBD whose DataSource each Seleccionar call
 * replaces, so its table must be read right after the call.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.EO.BD;
using EvbeLio.EO.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace EOProceso
{
    public class MetaPrc : EVROLIN.HG.Proceso.BasePrc
    {
        /// <summary>
        /// Reads and writes meta rows; it is created with this process's Motor and released in
        /// Dispose.
        /// </summary>
        private MetaBD _bdMeta;
        /// <summary>
        /// Shared by inserts, updates, overlap checks and most reads; each Seleccionar call on it
        /// replaces its DataSource.
        /// </summary>
        private MetaDependenciaBD _bdMetaDependencia;

        public MetaPrc(Motor motor) : base(motor)
        {
            _bdMeta = new MetaBD(this.Motor);
            _bdMetaDependencia = new MetaDependenciaBD(this.Motor);
        }

        /// <summary>
        /// Disposes both BD objects only when called with disposing true, but clears the fields in
        /// either case before handing on to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _bdMeta?.Dispose();
                _bdMetaDependencia?.Dispose();
            }

            _bdMeta = null;
            _bdMetaDependencia = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// For a new meta, takes the next CODMETA from the META_TEO sequence and inserts the
        /// description; otherwise it rewrites the description of the chosen meta. The code is
        /// written back to the model before ValidarSolapamiento, which needs it, and the relation
        /// is inserted only if that check passes.
        /// </summary>
        public void Insertar(MetaVM model)
        {
            Validar(model);

            decimal codMeta;

            if (model.EsNuevaMeta)
            {
                codMeta = Motor.SecuenciaCodigo("META_TEO", "CODMETA");
                _bdMeta.Insertar(codMeta, model.Meta);
            }
            else
            {
                if (!model.CodMeta.HasValue || model.CodMeta.Value <= decimal.Zero)
                    throw new ApplicationException("Debe seleccionar una meta existente.");

                codMeta = model.CodMeta.Value;

            _bdMeta.Actualizar(codMeta, model.Meta);
            }

            model.CodMeta = codMeta;

            ValidarSolapamiento(model);

            _bdMetaDependencia.Insertar(
                codMeta,
                model.CodDependencia,
                model.FechaInicio.Value,
                model.FechaFin);
        }

        /// <summary>
        /// Needs the original key values that CargarDatos fills. If meta, dependency or start date
        /// changed, the old relation is deleted and a new one inserted; otherwise only the end date
        /// is updated. The overlap check runs before any of these writes and skips the original
        /// row, so an edit is not rejected for overlapping its own former period.
        /// </summary>
        public void Actualizar(MetaVM model)
        {
            Validar(model);

            if (!model.CodMetaOriginal.HasValue ||
                !model.FechaInicioOriginal.HasValue ||
                string.IsNullOrWhiteSpace(model.CodDependenciaOriginal))
            {
                throw new ApplicationException("No se encontró la información original de la relación a actualizar.");
            }

            if (!model.CodMeta.HasValue || model.CodMeta.Value <= decimal.Zero)
                throw new ApplicationException("Debe seleccionar una meta.");

            ValidarSolapamiento(model);

            _bdMeta.Actualizar(model.CodMeta.Value, model.Meta);

            // Only the three fields that identify a relation count here; a change to the end date
            // alone takes the ActualizarFechaFin branch.
            bool huboCambioClave =
                model.CodMeta.Value != model.CodMetaOriginal.Value ||
                model.CodDependencia != model.CodDependenciaOriginal ||
                model.FechaInicio.Value != model.FechaInicioOriginal.Value;

            if (huboCambioClave)
            {
                _bdMetaDependencia.Eliminar(
                    model.CodMetaOriginal.Value,
                    model.CodDependenciaOriginal,
                    model.FechaInicioOriginal.Value);

                _bdMetaDependencia.Insertar(
                    model.CodMeta.Value,
                    model.CodDependencia,
                    model.FechaInicio.Value,
                    model.FechaFin);
            }
            else
            {
                _bdMetaDependencia.ActualizarFechaFin(
                    model.CodMeta.Value,
                    model.CodDependencia,
                    model.FechaInicio.Value,
                    model.FechaFin);
            }
        }

        /// <summary>
        /// Both branches require a description, and an existing meta also needs a positive code. An
        /// end date equal to the start date passes, since only an earlier one is rejected.
        /// </summary>
        private void Validar(MetaVM model)
        {
            if (model.EsNuevaMeta)
            {
                if (string.IsNullOrWhiteSpace(model.Meta))
                    throw new ApplicationException("Debe ingresar la descripción de la meta.");
            }
            else
            {
                if (!model.CodMeta.HasValue || model.CodMeta.Value <= decimal.Zero)
                    throw new ApplicationException("Debe seleccionar una meta.");

                if (string.IsNullOrWhiteSpace(model.Meta))
                    throw new ApplicationException("Debe ingresar la descripción de la meta.");
            }

            if (string.IsNullOrWhiteSpace(model.CodDependencia))
                throw new ApplicationException("Debe seleccionar la dependencia.");

            if (!model.FechaInicio.HasValue)
                throw new ApplicationException("Debe ingresar la fecha de inicio.");

            if (model.FechaFin.HasValue && model.FechaFin.Value < model.FechaInicio.Value)
                throw new ApplicationException("La fecha fin no puede ser menor a la fecha inicio.");
        }

        /// <summary>
        /// Closed-interval test: two periods overlap when each starts no later than the other ends,
        /// with a missing end date treated as DateTime.MaxValue. Example: an existing period from
        /// day 10 to day 20 and a new one from day 20 with no end overlap, because 20 &lt;= 20 and
        /// 10 &lt;= MaxValue; a new start on day 21 passes.
        /// </summary>
        private void ValidarSolapamiento(MetaVM model)
        {
            if (!model.CodMeta.HasValue || model.CodMeta.Value <= decimal.Zero)
                throw new ApplicationException("Debe seleccionar una meta.");

            // Loads every relation of this meta into the shared DataSource, replacing whatever an
            // earlier call left there.
            _bdMetaDependencia.SeleccionarPorMeta(model.CodMeta.Value);

            var dt = _bdMetaDependencia.DataSource;

            if (dt == null || dt.Rows.Count == 0) return;

            DateTime inicioNuevo = model.FechaInicio.Value;
            DateTime finNuevo = model.FechaFin ?? DateTime.MaxValue;

            foreach (DataRow row in dt.Rows)
            {
                decimal codMetaExistente = Convert.ToDecimal(row["CODMETA"]);
                string codDependenciaExistente = Convert.ToString(row["CODDEPENDENCIA"]);
                DateTime inicioExistente = Convert.ToDateTime(row["FECHAINICIO"]);
                DateTime finExistente = row["FECHAFIN"] == DBNull.Value
                    ? DateTime.MaxValue
                    : Convert.ToDateTime(row["FECHAFIN"]);

                // Dependency codes are compared ignoring case; rows for other dependencies never
                // conflict.
                if (!string.Equals(codDependenciaExistente, model.CodDependencia, StringComparison.OrdinalIgnoreCase))
                    continue;

                // True only when the row matches all three original key values, which happens
                // during an update; that row is the one being replaced or changed, so it is
                // skipped.
                bool esMismoRegistroOriginal =
                    model.CodMetaOriginal.HasValue &&
                    model.FechaInicioOriginal.HasValue &&
                    !string.IsNullOrWhiteSpace(model.CodDependenciaOriginal) &&
                    codMetaExistente == model.CodMetaOriginal.Value &&
                    string.Equals(codDependenciaExistente, model.CodDependenciaOriginal, StringComparison.OrdinalIgnoreCase) &&
                    inicioExistente == model.FechaInicioOriginal.Value;

                if (esMismoRegistroOriginal)
                    continue;

                bool seCruzan = inicioNuevo <= finExistente && inicioExistente <= finNuevo;

                if (seCruzan)
                {
                    throw new ApplicationException(
                        "Ya existe una vigencia registrada para la misma meta y dependencia que se cruza con el rango de fechas ingresado.");
                }
            }
        }

        /// <summary>
        /// Lists every meta with only CodMeta and Meta filled; a null table gives an empty list.
        /// </summary>
        public System.Collections.Generic.List<MetaItem> SeleccionarTodasLasMetas()
        {
            _bdMeta.SeleccionarTodos();

            DataTable dt = _bdMeta.DataSource;
            var resultado = new System.Collections.Generic.List<MetaItem>();

            if (dt == null)
                return resultado;

            foreach (DataRow row in dt.Rows)
            {
                resultado.Add(new MetaItem
                {
                    CodMeta = Convert.ToDecimal(row["CODMETA"]),
                    Meta = Convert.ToString(row["META"])
                });
            }

            return resultado;
        }

        /// <summary>
        /// Returns the relations of one meta. Meta stays null because the description column is not
        /// read here, and a DBNull end date becomes null.
        /// </summary>
        public System.Collections.Generic.List<MetaItem> SeleccionarPorMeta(decimal codMeta)
        {
            _bdMetaDependencia.SeleccionarPorMeta(codMeta);

            DataTable dt = _bdMetaDependencia.DataSource;
            var resultado = new System.Collections.Generic.List<MetaItem>();

            if (dt == null)
                return resultado;

            foreach (DataRow row in dt.Rows)
            {
                resultado.Add(new MetaItem
                {
                    CodMeta = Convert.ToDecimal(row["CODMETA"]),
                    CodDependencia = Convert.ToString(row["CODDEPENDENCIA"]),
                    FechaInicio = Convert.ToDateTime(row["FECHAINICIO"]),
                    FechaFin = row["FECHAFIN"] == DBNull.Value
                        ? (DateTime?)null
                        : Convert.ToDateTime(row["FECHAFIN"])
                });
            }

            return resultado;
        }

        /// <summary>
        /// Uses its own MetaDependenciaBD, disposed at the end, so the shared one's DataSource is
        /// left untouched. It also fills the description from the META column and returns an empty
        /// list on a null or empty table.
        /// </summary>
        public System.Collections.Generic.List<MetaItem> SeleccionarMetasPorDependencia(string codDependencia)
        {
            using (var bd = new MetaDependenciaBD(Motor))
            {
                bd.SeleccionarPorDependencia(codDependencia);

                var dt = bd.DataSource;
                var resultado = new List<MetaItem>();

                if (dt == null || dt.Rows.Count == 0)
                    return resultado;

                foreach (DataRow row in dt.Rows)
                {
                    resultado.Add(new MetaItem
                    {
                        CodMeta = Convert.ToDecimal(row["CODMETA"]),
                        CodDependencia = Convert.ToString(row["CODDEPENDENCIA"]),
                        Meta = Convert.ToString(row["META"]),
                        FechaInicio = Convert.ToDateTime(row["FECHAINICIO"]),
                        FechaFin = row["FECHAFIN"] == DBNull.Value
                            ? (DateTime?)null
                            : Convert.ToDateTime(row["FECHAFIN"])
                    });
                }

                return resultado;
            }
        }

        /// <summary>
        /// Passes the optional filters straight to the BD layer. It maps each row, description
        /// included, the same way SeleccionarMetasPorDependencia does.
        /// </summary>
        public System.Collections.Generic.List<MetaItem> SeleccionarFiltro(decimal? codMeta, string meta, string codDependencia)
        {
            _bdMetaDependencia.SeleccionarFiltro(codMeta, meta, codDependencia);

            DataTable dt = _bdMetaDependencia.DataSource;
            var resultado = new System.Collections.Generic.List<MetaItem>();

            if (dt == null)
                return resultado;

            foreach (DataRow row in dt.Rows)
            {
                resultado.Add(new MetaItem
                {
                    CodMeta = Convert.ToDecimal(row["CODMETA"]),
                    CodDependencia = Convert.ToString(row["CODDEPENDENCIA"]),
                    Meta = Convert.ToString(row["META"]),
                    FechaInicio = Convert.ToDateTime(row["FECHAINICIO"]),
                    FechaFin = row["FECHAFIN"] == DBNull.Value
                        ? (DateTime?)null
                        : Convert.ToDateTime(row["FECHAFIN"])
                });
            }

            return resultado;
        }
        /// <summary>
        /// Rebuilds the edit model of one relation and copies its key into the Original fields,
        /// which Actualizar uses to find the row it replaces. Returns null when the meta has no
        /// relations or none matches.
        /// </summary>
        public MetaVM CargarDatos(
             decimal codMeta,
             string codDependencia,
             DateTime fechaInicio)
        {
            // Trae TODAS las vigencias de esa meta
            _bdMetaDependencia.SeleccionarPorMeta(codMeta);

            var dt = _bdMetaDependencia.DataSource;
            if (dt == null || dt.Rows.Count == 0)
                return null;

            // Buscar el registro exacto
            var row = dt.AsEnumerable()
                .FirstOrDefault(r =>
                    Convert.ToString(r["CODDEPENDENCIA"]) == codDependencia &&
                    Convert.ToDateTime(r["FECHAINICIO"]) == fechaInicio);

            if (row == null)
                return null;

            MetaVM model = new MetaVM
            {
                CodMeta = Convert.ToDecimal(row["CODMETA"]),
                CodDependencia = Convert.ToString(row["CODDEPENDENCIA"]),
                Meta = row["META"] == DBNull.Value ? null : Convert.ToString(row["META"]),
                FechaInicio = Convert.ToDateTime(row["FECHAINICIO"]),
                FechaFin = row["FECHAFIN"] == DBNull.Value
                            ? (DateTime?)null
                            : Convert.ToDateTime(row["FECHAFIN"]),

                EsNuevaMeta = false,
                CodMetaOriginal = Convert.ToDecimal(row["CODMETA"]),
                CodDependenciaOriginal = Convert.ToString(row["CODDEPENDENCIA"]),
                FechaInicioOriginal = Convert.ToDateTime(row["FECHAINICIO"])
            };

            return model;
        }
    }

    /// <summary>
    /// Flat row shape shared by the readers; which properties get filled depends on the method that
    /// builds it.
    /// </summary>
    [Serializable]
    public class MetaItem
    {
        public decimal CodMeta { get; set; }
        public string CodDependencia { get; set; }
        public string Meta { get; set; }
        public DateTime FechaInicio { get; set; }
        public DateTime? FechaFin { get; set; }
    }
}
