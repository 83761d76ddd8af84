/*
 * Two data-access classes built on the shared Motor engine. TramiteManualBD only reads
 * manual-procedure configuration through its own FMContexto. ValidacionGeneralBD serves a general
 * validation pass: it reads validation items, configuration values, affiliates and processes,
 * finds and probes Oracle synonyms, and keeps a per-type error table. Its raw SQL methods share
 * one connection that each reader method opens and then closes in a finally block. The placeholder
 * text returned by Motor.CrearParam is joined into the SQL, one numbered name per value.
 */
using EvbeLio.FM.BD.Contexto;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;

namespace EvbeLio.FM.BD
{
    public class TramiteManualBD : EVROLIN.HG.BD.BaseBD
    {
        /// <summary>
        /// Owned by this instance and released in Dispose.
        /// </summary>
        private FMContexto _FMContexto;

        public TramiteManualBD(EVROLIN.HG.BD.Motor motor) : base(motor)
        {
            _FMContexto = new FMContexto(Motor);
        }

        /// <summary>
        /// The context is disposed only on an explicit dispose, but the field is cleared in both
        /// cases before the base class runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _FMContexto.Dispose();
            }

            _FMContexto = null;
            base.Dispose(disposing);
        }

        public List<TramiteManualConfig_MPE> CargarTramiteManualConfig()
        {
            // Reads the whole configuration set into memory, with no filter.
            return _FMContexto.TramiteManualConfig_MPE.ToList();
        }
    }

    public class ValidacionGeneralBD : EVROLIN.HG.BD.BaseBD
    {
        #region "Declaraciones"

        private EVROLIN.HG.BD.Contexto.HGContexto _HGContexto;
        private FMContexto _FMContexto;
        /// <summary>
        /// One connection shared by every raw-SQL method. The reader methods leave it closed
        /// between calls, so it is never held open across them.
        /// </summary>
        private IDbConnection _dbConnection;

        #endregion

        #region "Constructores"

        public ValidacionGeneralBD(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
        {
            _HGContexto = new EVROLIN.HG.BD.Contexto.HGContexto(Motor);
            _FMContexto = new FMContexto(Motor);
            _dbConnection = Motor.CrearConnection();
        }

        /// <summary>
        /// The two contexts and the connection are disposed only when disposing is true. All three
        /// fields are nulled in both cases, so the object is unusable after either path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _HGContexto.Dispose();
                _FMContexto.Dispose();
                _dbConnection.Dispose();
            }

            _HGContexto = null;
            _FMContexto = null;
            _dbConnection = null;
            base.Dispose(disposing);
        }

        #endregion
        #region "rules"

        /// <summary>
        /// Each non-empty list adds its own filter, and a null or empty list adds none. For
        /// example, tiposIncluir ["A","B"] appends " AND TIPO IN (p0, p1)", where the names are
        /// built as tipoIncluir0 and tipoIncluir1. Distinct prefixes keep the include and exclude
        /// parameter names from colliding.
        /// </summary>
        public List<ValidacionGeneralItem_M> CargarValidacionGeneralItemLista(List<string> tiposIncluir = null, List<string> tiposExcluir = null)
        {
            List<ValidacionGeneralItem_M> lista = new List<ValidacionGeneralItem_M>();
            string owner = Motor.Certificado.Entidad;
            try
            {
                using (IDbCommand command = Motor.CrearCommand(_dbConnection))
                {
                    // Rows with a null TIPO are excluded by the base clause, so GetString(0) never
                    // meets one.
                    command.CommandText = @"SELECT TIPO, IDENTIFICADOR FROM VALIDACIONGENERAL_TH WHERE TIPO IS NOT NULL";
                    if (tiposIncluir != null && tiposIncluir.Any())
                        command.CommandText += " AND TIPO IN (" + string.Join(", ", tiposIncluir.Select((x, i) => Motor.CrearParam(command, "tipoIncluir" + i, x))) + ")";
                    if (tiposExcluir != null && tiposExcluir.Any())
                        command.CommandText += " AND TIPO NOT IN (" + string.Join(", ", tiposExcluir.Select((x, i) => Motor.CrearParam(command, "tipoExcluir" + i, x))) + ")";

                    // Opened only after the SQL text is complete. The finally below closes it only
                    // if this open succeeded.
                    _dbConnection.Open();
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            lista.Add(new ValidacionGeneralItem_M() { Tipo = reader.GetString(0), Identificador = reader.GetString(1) });
                        }
                    }
                }
            }
            finally { if (_dbConnection.State == ConnectionState.Open) _dbConnection.Close(); }
            return lista;
        }

        /// <summary>
        /// Returns description pairs keyed by code, as (CONFIGURACION, DESCRIPCION). Codes the
        /// table lacks are simply absent from the dictionary. Dictionary.Add throws if two rows
        /// produce the same key.
        /// </summary>
        public Dictionary<string, Tuple<string, string>> CargarConfiguraciones(IEnumerable<string> codConfiguracionLista)
        {
            var resultado = new Dictionary<string, Tuple<string, string>>();
            try
            {
                using (IDbCommand command = Motor.CrearCommand(_dbConnection))
                {
                    command.CommandText = $@"SELECT CODCONFIGURACION, CONFIGURACION, DESCRIPCION
FROM CONFIGURACION_TH
WHERE CODCONFIGURACION IN ({string.Join(", ", codConfiguracionLista.Select((x, i) => Motor.CrearParam(command, "codConfiguracion" + i, x)))})";

                    _dbConnection.Open();
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // CODCONFIGURACION is read as a number and formatted with "#0", so no
                            // decimals appear in the key. For example, 15 becomes "15" and 7.6
                            // becomes "8".
                            resultado.Add(reader.GetDecimal(0).ToString("#0"), new Tuple<string, string>(reader.GetString(1), reader.GetString(2)));
                        }
                    }
                }
            }
            finally { if (_dbConnection.State == ConnectionState.Open) _dbConnection.Close(); }
            return resultado;
        }

        /// <summary>
        /// Same shape as CargarConfiguraciones, but it reads CONFIGURACION2_TH and takes the code
        /// column as a string, without numeric formatting.
        /// </summary>
        public Dictionary<string, Tuple<string, string>> CargarConfiguraciones2(IEnumerable<string> codConfiguracionLista)
        {
            var resultado = new Dictionary<string, Tuple<string, string>>();
            try
            {
                using (IDbCommand command = Motor.CrearCommand(_dbConnection))
                {
                    command.CommandText = $@"SELECT CODCONFIGURACION, CONFIGURACION, DESCRIPCION
FROM CONFIGURACION2_TH
WHERE CODCONFIGURACION IN ({string.Join(", ", codConfiguracionLista.Select((x, i) => Motor.CrearParam(command, "codConfiguracion" + i, x)))})";

                    _dbConnection.Open();
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            resultado.Add(reader.GetString(0), new Tuple<string, string>(reader.GetString(1), reader.GetString(2)));
                        }
                    }
                }
            }
            finally { if (_dbConnection.State == ConnectionState.Open) _dbConnection.Close(); }
            return resultado;
        }

        /// <summary>
        /// Lists synonyms of the current user that need review: those whose target owner is not in
        /// ownerValidos, or whose name differs from the table they point to. Each is keyed by
        /// synonym name and maps to (owner, table).
        /// </summary>
        public Dictionary<string, Tuple<string, string>> CargarSinonimoRevisarLista(IEnumerable<string> ownerValidos)
        {
            var resultado = new Dictionary<string, Tuple<string, string>>();
            string owner = Motor.Certificado.Entidad;
            try
            {
                using (IDbCommand command = Motor.CrearCommand(_dbConnection))
                {
                    command.CommandText = $@"SELECT SYNONYM_NAME, TABLE_OWNER, TABLE_NAME
FROM USER_SYNONYMS
WHERE TABLE_OWNER NOT IN ({string.Join(", ", ownerValidos.Select((x, i) => Motor.CrearParam(command, "owner" + i, x)))})
OR SYNONYM_NAME <> TABLE_NAME";

                    _dbConnection.Open();
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            resultado.Add(reader.GetString(0), new Tuple<string, string>(reader.GetString(1), reader.GetString(2)));
                        }
                    }
                }
            }
            finally { if (_dbConnection.State == ConnectionState.Open) _dbConnection.Close(); }
            return resultado;
        }

        /// <summary>
        /// The filter is not run here. Rows are produced when the caller enumerates, so that must
        /// happen before this object is disposed.
        /// </summary>
        public IEnumerable<Entidad_MH> CargarEntidadUsarApi()
        {
            return _HGContexto.Entidad_MH.Where(x => x.USARAPI == "S");
        }

        public Afiliado_MFM SeleccionarAfiliado(decimal codAfiliado)
        {
            return _FMContexto.Afiliado_MFM.Where(x => x.CODAFILIADO == codAfiliado).FirstOrDefault();
        }
        public int SeleccionarAfiliadosCantidad()
        {
            return _FMContexto.Afiliado_MFM.Count();
        }
        /// <summary>
        /// Sorts by CODAFILIADO descending, so the highest codes come first. At most take rows are
        /// returned.
        /// </summary>
        public List<Afiliado_MFM> SeleccionarUltimosAfiliados(int take)
        {
            return _FMContexto.Afiliado_MFM.OrderByDescending(x => x.CODAFILIADO).Take(take).ToList();
        }

        /// <summary>
        /// The key is drawn from the global "Proceso" sequence and set before Add. This keeps the
        /// saved row and the returned value the same, and the long is widened to decimal on return.
        /// </summary>
        public decimal InsertarPFM(Proceso_MH Proceso)
        {
            long CODPROCESO = Motor.ValorSecuenciaGlobal("Proceso");
            Proceso.CODPROCESO = CODPROCESO;

            _HGContexto.Proceso_MH.Add(Proceso);
            _HGContexto.SaveChanges();
            return CODPROCESO;
        }

        public Proceso_MH ConsultarProceso(decimal codProceso)
        {
            return _HGContexto.Proceso_MH.Where(x => x.CODPROCESO == codProceso).FirstOrDefault();
        }

        /// <summary>
        /// A null or blank filter returns every synonym of the user. Otherwise spaces are stripped
        /// and the text is split on commas. For example, "ab, cd" gives WHERE (SYNONYM_NAME LIKE p0
        /// OR SYNONYM_NAME LIKE p1), with values "%ab%" and "%cd%". An empty piece, as in "ab,,",
        /// becomes "%%" and matches any name.
        /// </summary>
        public List<ValidacionGeneralSinonimo_M> CargarSinonimoLista(string filtroCadena)
        {
            var resultado = new List<ValidacionGeneralSinonimo_M>();
            try
            {
                using (IDbCommand command = Motor.CrearCommand(_dbConnection))
                {
                    string filtroWhere = "";
                    if (!string.IsNullOrWhiteSpace(filtroCadena))
                    {
                        string[] filtroCadenaLista = filtroCadena.Replace(" ", "").Split(',');
                        List<string> lista = new List<string>();
                        int indice = 0;
                        foreach (var item in filtroCadenaLista) lista.Add("SYNONYM_NAME LIKE " + Motor.CrearParam(command, "filtro" + indice++, "%" + item + "%"));
                        filtroWhere = " WHERE (" + string.Join(" OR ", lista) + ")";
                    }

                    command.CommandText = "SELECT SYNONYM_NAME, TABLE_OWNER, TABLE_NAME FROM USER_SYNONYMS" + filtroWhere;

                    _dbConnection.Open();
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // ERROR starts null. ValidarSinonimoLista fills it for synonyms that
                            // fail.
                            resultado.Add(new ValidacionGeneralSinonimo_M()
                            {
                                SYNONYM_NAME = reader.GetString(0),
                                TABLE_OWNER = reader.GetString(1),
                                TABLE_NAME = reader.GetString(2),
                                ERROR = null
                            });
                        }
                    }
                }
            }
            finally { if (_dbConnection.State == ConnectionState.Open) _dbConnection.Close(); }
            return resultado;
        }

        /// <summary>
        /// Probes each synonym by selecting at most one row through it. The result is not read;
        /// only whether the statement fails matters. One command is reused with new text per item.
        /// Unlike the reader methods, this method does not open _dbConnection itself.
        /// </summary>
        public void ValidarSinonimoLista(List<ValidacionGeneralSinonimo_M> sinonimoLista)
        {
            using (IDbCommand command = Motor.CrearCommand(_dbConnection))
            {
                foreach (var item in sinonimoLista)
                {
                    try
                    {
                        // The name is quoted as an identifier, so it is matched exactly as stored.
                        // Embedded double quotes are doubled so the quoting holds, and a null name
                        // becomes "".
                        command.CommandText = "SELECT * FROM \"" + (item.SYNONYM_NAME ?? "").Replace("\"", "\"\"") + "\" WHERE ROWNUM = 1";
                        Motor.EjecutarNoQuery(command);
                    }
                    catch (Exception ex) { item.ERROR = ex.Message; }
                }
            }
        }

        /// <summary>
        /// Removes every stored error row of the given type in one statement.
        /// </summary>
        public void LimpiarValidacionGeneralError(string tipo)
        {
            using (IDbCommand command = Motor.CrearCommand(_dbConnection))
            {
                command.CommandText = "DELETE FROM VALIDACIONGENERALERROR_TH WHERE TIPO = " + Motor.CrearParam(command, "tipo", tipo);
                Motor.EjecutarNoQuery(command);
            }
        }

        /// <summary>
        /// Adds one error row. All four values go through parameters, so error text with quotes
        /// needs no escaping.
        /// </summary>
        public void InsertarValidacionGeneralError(string tipo, string esquema, string identificador, string error)
        {
            using (IDbCommand command = Motor.CrearCommand(_dbConnection))
            {
                command.CommandText = "INSERT INTO VALIDACIONGENERALERROR_TH (TIPO, ESQUEMA, IDENTIFICADOR, ERROR) VALUES ("
                    + Motor.CrearParam(command, "tipo", tipo)
                    + ", " + Motor.CrearParam(command, "esquema", esquema)
                    + ", " + Motor.CrearParam(command, "identificador", identificador)
                    + ", " + Motor.CrearParam(command, "error", error) + ")";
                Motor.EjecutarNoQuery(command);
            }
        }

        /// <summary>
        /// Results are ordered by schema, then identifier, within the type. Each column is read
        /// with GetString.
        /// </summary>
        public List<ValidacionGeneralError_MH> ConsultarValidacionGeneralErrorXTipo(string tipo)
        {
            var resultado = new List<ValidacionGeneralError_MH>();
            try
            {
                using (IDbCommand command = Motor.CrearCommand(_dbConnection))
                {
                    command.CommandText = "SELECT TIPO, ESQUEMA, IDENTIFICADOR, ERROR FROM VALIDACIONGENERALERROR_TH WHERE TIPO = "
                        + Motor.CrearParam(command, "tipo", tipo)
                        + " ORDER BY ESQUEMA, IDENTIFICADOR";

                    _dbConnection.Open();
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            resultado.Add(new ValidacionGeneralError_MH()
                            {
                                TIPO = reader.GetString(0),
                                ESQUEMA = reader.GetString(1),
                                IDENTIFICADOR = reader.GetString(2),
                                ERROR = reader.GetString(3)
                            });
                        }
                    }
                }
            }
            finally { if (_dbConnection.State == ConnectionState.Open) _dbConnection.Close(); }
            return resultado;
        }

        #endregion
    }
}
