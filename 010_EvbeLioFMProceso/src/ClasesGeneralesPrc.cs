/*
 * Builds dropdown and affiliate lists by filtering catalogue tables and the AFILIADO_VFM view.
 * Each list method creates a ListasFM over one table with its code and description columns,
 * appends SQL text to its Condicion and calls CargarDatos. The affiliate methods then copy the
 * loaded Codigo and Descripcion columns into AfiliadoItem objects. The API variants read the
 * UsaBDFOMAG setting and either fall back to the local query or post an AfiliadosRequest to the FM
 * web API, blocking until it answers.
 */
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Configuration;
using EVROLIN.HG.Proceso.ClienteHttp;
using System.Threading.Tasks;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Every query goes through the Motor handed to the base class; the class keeps no state of its
    /// own between calls.
    /// </summary>
    public class ClasesGeneralesPrc : BasePrc
    {
        #region Constructores

        public ClasesGeneralesPrc(Motor MotorBD) : base(MotorBD) { }
        

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion Constructores

        #region Nonimos

        /// <summary>
        /// Looks up one description column by code. It fails when a numeric code is not a number
        /// or, with validarExistencia set, when nothing comes back. Numeric codes enter the SQL as
        /// written, while text codes pass through Motor.Sql.Cadena first. For example, tabla
        /// "parentesco_tfm", columnaCodigo "codparentesco", columnaDescripcion "parentesco" and
        /// valor "3" give SELECT PARENTESCO FROM PARENTESCO_TFM WHERE CODPARENTESCO = 3.
        /// condicionAdicional is appended verbatim after AND.
        /// </summary>
        private string ValidarDescripcion(string tabla, string columnaCodigo, string columnaDescripcion, string valor, string nombreCampo, bool esNumero = true, bool validarExistencia = true, string condicionAdicional = "")
        {
            if (esNumero && !Validar.EsNumero(valor)) throw new ApplicationException("Se esperaba un valor númerico en el campo " + nombreCampo.ToUpperInvariant());

            string comparador = valor;
            if (!esNumero) comparador = Motor.Sql.Cadena(valor);
            
            string sql = "SELECT " + columnaDescripcion.ToUpperInvariant() + " FROM " + tabla.ToUpperInvariant() + " WHERE " + columnaCodigo.ToUpperInvariant() + " = " + comparador;
            if (!string.IsNullOrWhiteSpace(condicionAdicional)) sql += " AND " + condicionAdicional;

            string descripcion = Motor.LeerEscalar(sql, string.Empty).ToString();
            // An empty or whitespace description counts as not found; with validarExistencia false
            // it is returned unchanged.
            if (validarExistencia && string.IsNullOrWhiteSpace(descripcion)) throw new ApplicationException("No se encuentra un registro con valor " + valor + " para el campo " + nombreCampo.ToUpperInvariant());
            else return descripcion;
        }

        #endregion

        #region Listas
        /// <summary>
        /// Description:Este metodo se utiliza para cargar los tipos de novedad
        /// </summary>
        /// <returns>Los datos del dropdown</returns>        
        public LsSel CargarListaTipoNovedad(decimal codResponsable, bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false, bool EsNovedadBeneficiario = false, 
                                            bool EsNovedadCotizante = false, bool EsNovedadPadreCotizante = false, bool EsNovedadCotizanteFMG = false)
        {
            ListasFM pObjLista = new ListasFM(Motor, "TIPONOVEDAD_TFM", "CODTIPONOVEDAD", "TIPONOVEDAD", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);

            // Rows are always limited to the responsible code, and each true flag narrows further
            // with AND, so with several flags a row must carry 'S' in all of them. With
            // codResponsable 5 and only EsNovedadCotizante set, Condicion becomes CODRESPONSABLE =
            // 5 AND ESNOVEDADCOTIZANTE = 'S'.
            pObjLista.Condicion = string.Format("CODRESPONSABLE = {0}", codResponsable);
            if (EsNovedadBeneficiario)
                pObjLista.Condicion += " AND ESNOVEDADBENEFICIARIO = 'S'";
            if (EsNovedadCotizante)
                pObjLista.Condicion += " AND ESNOVEDADCOTIZANTE = 'S'";
            if (EsNovedadPadreCotizante)
                pObjLista.Condicion += " AND ESNOVEDADPADRECOTIZANTE = 'S'";
            if (EsNovedadCotizanteFMG)
                pObjLista.Condicion +=" AND ESNOVEDADCOTIZANTEFMG = 'S'";
            pObjLista.CargarDatos();
            return pObjLista;
        }
        /// <summary>
        /// Description:Este metodo se utiliza para cargar los afiliados asociados
        /// </summary>
        /// <returns>La lista de afiliados</returns>        
        public List<AfiliadoItem> CargarListaAfiliados(decimal codAfiliado, bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false, bool activo = true, bool? beneficiario = null, bool incluirCotizante = false)
        {
            ListasFM pObjLista = new ListasFM(Motor, "AFILIADO_VFM", "NUMERODOCUMENTO", "NOMBRECOMPLETO", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            // Dependents are found through CODAFILIADOREF pointing at codAfiliado. activo picks
            // ACTIVO = 1 or ACTIVO = 0, so active and inactive rows are never listed together.
            if (activo)
                pObjLista.Condicion = string.Format("CODAFILIADOREF = {0} AND ACTIVO = 1", codAfiliado);
            else
                pObjLista.Condicion = string.Format("CODAFILIADOREF = {0} AND ACTIVO = 0", codAfiliado);

            // A null beneficiario adds no type filter. True keeps CODTIPOAFILIADO 2 and false
            // keeps 1; exactly one of the two ternaries adds text.
            if (beneficiario != null)
            {
                pObjLista.Condicion += beneficiario.Value ? " AND CODTIPOAFILIADO = 2" : string.Empty;
                pObjLista.Condicion += !beneficiario.Value ? " AND CODTIPOAFILIADO = 1" : string.Empty;
            }

            // incluirCotizante replaces the whole condition, dropping the activo and beneficiario
            // filters set above. SQL evaluates AND before OR, so with codAfiliado 7 the trailing
            // OR CODAFILIADO = 7 also returns affiliate 7's own row whatever its
            // ESPROTECCIONLABORAL or ACTIVO values.
            if(incluirCotizante)
                pObjLista.Condicion = string.Format("ESPROTECCIONLABORAL = 'S' AND CODAFILIADOREF = {0} AND ACTIVO = 1 OR CODAFILIADO = {1}", codAfiliado, codAfiliado);


            pObjLista.CargarDatos();
            if (pObjLista.DataSource == null && pObjLista.DataSource.Rows.Count == 1)
                throw new ApplicationException("Afiliado no Asociado.");
            List<AfiliadoItem> listaAfiliados = new List<AfiliadoItem>();
            // A null or empty DataSource yields an empty list, not null. Each row's Codigo becomes
            // NumeroDocumento and Descripcion becomes NombreCompleto, matching the NUMERODOCUMENTO
            // and NOMBRECOMPLETO columns given to ListasFM.
            if (pObjLista.DataSource != null && pObjLista.DataSource.Rows.Count > 0)
            {
                for (int i = 0; i < pObjLista.DataSource.Rows.Count; i++)
                {
                    AfiliadoItem nuevoAfiliado = new AfiliadoItem();
                    nuevoAfiliado.NumeroDocumento = pObjLista.DataSource.Rows[i]["Codigo"].ToString();
                    nuevoAfiliado.NombreCompleto = pObjLista.DataSource.Rows[i]["Descripcion"].ToString();
                    listaAfiliados.Add(nuevoAfiliado);
                }
            }

            return listaAfiliados;
        }

        /// <summary>
        /// Only the exact setting text "S" selects the local query; any other value, including a
        /// missing key, goes to the FM web API. The API connection is built before this choice in
        /// both cases.
        /// </summary>
        public List<AfiliadoItem> CargarListaAfiliadosAPI(decimal codAfiliado, bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false, bool activo = true, bool? beneficiario = null, bool incluirCotizante = false)
        {
            Conexion_MH conexionApi = ClienteApiGALBEDEX.ConexionApi(Motor);
            string pUsarBDFOMAG = ConfigurationManager.AppSettings["UsaBDFOMAG"];

            if (pUsarBDFOMAG == "S")
            {
                // The local path always passes true for beneficiario, so it returns only
                // CODTIPOAFILIADO 2 rows whatever the caller's beneficiario value.
                return CargarListaAfiliados(codAfiliado, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno, activo, true, incluirCotizante);
            }
            else
            {
                // The request carries the code, the three item flags and Activo, with Beneficiario
                // null; incluirCotizante is not set in it.
                AfiliadosRequest datosLista = new AfiliadosRequest()
                {
                    CodAfiliado = codAfiliado,
                    AgregarItemTodo = agregarItemTodo,
                    AgregarItemSeleccionar = agregarItemSeleccionar,
                    AgregarItemNinguno = agregarItemNinguno,
                    Activo = activo,
                    Beneficiario = null,
                };

                datosLista.CodAfiliado = codAfiliado;
                string apiFmUrl = ConfigurationManager.AppSettings["ApiFMUrl"];
                string apiFMUriAfiliadosInfo = ConfigurationManager.AppSettings["ApiFMUriBeneficiarioListaAfiliados"];


                List<AfiliadoItem> lista = null;

                // Task.Run moves the async call onto a thread-pool thread and
                // GetAwaiter().GetResult() blocks until it ends, keeping the method synchronous. A
                // failure surfaces here as the original exception rather than an
                // AggregateException, and the returned list is whatever ConsumirApiFM produced.
                Task.Run(async () =>
                {
                    lista = await ClienteApiGALBEDEX.ConsumirApiFM<List<AfiliadoItem>, AfiliadosRequest>(Motor, conexionApi, MetodosHttpEnum.Post, datosLista, apiFmUrl, apiFMUriAfiliadosInfo);
                }).GetAwaiter().GetResult();

                return lista;
            }
        }

        public List<AfiliadoItem> CargarListaAfiliadosPadreCotizante(decimal codAfiliado, bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false, bool activo = true, bool todosPadres = true)
        {
            ListasFM pObjLista = new ListasFM(Motor, "AFILIADO_VFM", "NUMERODOCUMENTO", "NOMBRECOMPLETO", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            if (todosPadres)
            {
                if (activo)
                    pObjLista.Condicion = string.Format("CODAFILIADOREF = {0} AND ACTIVO = 1", codAfiliado);
                else
                    pObjLista.Condicion = string.Format("CODAFILIADOREF = {0} AND ACTIVO = 0", codAfiliado);

                pObjLista.Condicion += " AND CODTIPOAFILIADO = 3";
            }
            else
                pObjLista.Condicion += string.Format("CODAFILIADOREF = {0} AND CODTIPOAFILIADO = 3", codAfiliado);

            pObjLista.CargarDatos();
            if (pObjLista.DataSource == null && pObjLista.DataSource.Rows.Count == 1)
                throw new ApplicationException("Afiliado no Asociado.");
            List<AfiliadoItem> listaAfiliados = new List<AfiliadoItem>();
            if (pObjLista.DataSource != null && pObjLista.DataSource.Rows.Count > 0)
            {
                for (int i = 0; i < pObjLista.DataSource.Rows.Count; i++)
                {
                    AfiliadoItem nuevoAfiliado = new AfiliadoItem();
                    nuevoAfiliado.NumeroDocumento = pObjLista.DataSource.Rows[i]["Codigo"].ToString();
                    nuevoAfiliado.NombreCompleto = pObjLista.DataSource.Rows[i]["Descripcion"].ToString();
                    listaAfiliados.Add(nuevoAfiliado);
                }
            }

            return listaAfiliados;
        }

        public List<AfiliadoItem> CargarListaAfiliadosPadreCotizanteAPI(decimal codAfiliado, bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false, bool activo = true, bool todosPadres = true)
        {
            Conexion_MH conexionApi = ClienteApiGALBEDEX.ConexionApi(Motor);
            string pUsarBDFOMAG = ConfigurationManager.AppSettings["UsaBDFOMAG"];

            if (pUsarBDFOMAG == "S")
            {
                return CargarListaAfiliadosPadreCotizante(codAfiliado, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno, activo, todosPadres);
            }
            else
            {
                AfiliadosRequest datosLista = new AfiliadosRequest()
                {
                    CodAfiliado = codAfiliado,
                    AgregarItemTodo = agregarItemTodo,
                    AgregarItemSeleccionar = agregarItemSeleccionar,
                    AgregarItemNinguno = agregarItemNinguno,
                    Activo = activo,                    
                };

                datosLista.CodAfiliado = codAfiliado;
                string apiFmUrl = ConfigurationManager.AppSettings["ApiFMUrl"];
                string apiFMUriAfiliadosInfo = ConfigurationManager.AppSettings["ApiFMUriBeneficiarioListaAfiliados"];


                List<AfiliadoItem> lista = null;

                Task.Run(async () =>
                {
                    lista = await ClienteApiGALBEDEX.ConsumirApiFM<List<AfiliadoItem>, AfiliadosRequest>(Motor, conexionApi, MetodosHttpEnum.Post, datosLista, apiFmUrl, apiFMUriAfiliadosInfo);
                }).GetAwaiter().GetResult();

                return lista;
            }
        }

        /// <summary>
        /// Description:Este metodo se utiliza para cargar los parentescos
        /// </summary>
        /// <returns>Los datos del dropdown</returns>        
        public LsSel CargarListaParentesco(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false, bool EsNovedadPadreCotizante = false)
        {
            ListasFM pObjLista = new ListasFM(Motor, "PARENTESCO_TFM", "CODPARENTESCO", "PARENTESCO", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);

            // Without EsNovedadPadreCotizante the whole PARENTESCO_TFM table is listed; with it,
            // only rows flagged 'S' are listed.
            if (EsNovedadPadreCotizante)
                pObjLista.Condicion += "ESNOVEDADPADRECOTIZANTE = 'S'";

            pObjLista.CargarDatos();
            return pObjLista;
        }

        /// <summary>
        /// Description:Este metodo se utiliza para cargar los medios de pago
        /// </summary>
        /// <returns>Los datos del dropdown</returns>        
        public LsSel CargarListaMedioPago(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            // No condition is set, so every row of MEDIOPAGO_TFM is loaded.
            ListasFM pObjLista = new ListasFM(Motor, "MEDIOPAGO_TFM", "CODMEDIOPAGO", "MEDIOPAGO", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            pObjLista.CargarDatos();
            return pObjLista;
        }

        /// <summary>
        /// Name of the Colombian city with this code (CIUDADEXT of CIUDADCOLOMBIA_VPP); empty when no
        /// such city exists.
        /// </summary>
        public string ValidarCiudadExt(string codCiudad)
        {
            System.Data.IDbConnection cn = Motor.CrearConnection();
            using (System.Data.IDbCommand cm = Motor.CrearCommand(cn))
            {
                // Convert.ToDecimal throws a FormatException for non-numeric codCiudad before any
                // query runs. The value enters as a parameter named CodCiudad, and CrearParam
                // supplies the text placed in the SQL.
                cm.CommandText = "SELECT CIUDADEXT FROM CIUDADCOLOMBIA_VPP WHERE CODCIUDAD = " + Motor.CrearParam(cm, "CodCiudad", Convert.ToDecimal(codCiudad));
                return Convert.ToString(Motor.LeerEscalar(cm, string.Empty));
            }
        }

        /// <summary>
        /// This overload has no item flags. It returns codAfiliado's own record when it is of type
        /// 1 or 4, together with dependents of types 2 or 3 that reference it, all limited to
        /// ESPROTECCIONLABORAL 'S' and with no ACTIVO filter.
        /// </summary>
        public List<AfiliadoItem> CargarListaAfiliados(decimal codAfiliado)
        {
            ListasFM pObjLista = new ListasFM(Motor, "AFILIADO_VFM", "NUMERODOCUMENTO", "NOMBRECOMPLETO", false, false, false);
            System.Text.StringBuilder sqlCondicion = new System.Text.StringBuilder();
            sqlCondicion.Append(" (ESPROTECCIONLABORAL ='S')  ");
                // With codAfiliado 7 the appended text reads ESPROTECCIONLABORAL = 'S' AND
                // ((CODAFILIADOREF = '7' AND CODTIPOAFILIADO IN (2,3)) OR (CODAFILIADO = '7' AND
                // CODTIPOAFILIADO IN (1,4))), and the code is compared as quoted text.
                sqlCondicion.Append(string.Format(" AND ((CODAFILIADOREF = '{0}' AND CODTIPOAFILIADO IN (2,3)) OR  ", codAfiliado));
                sqlCondicion.Append(string.Format(" (CODAFILIADO='{0}'AND CODTIPOAFILIADO IN (1,4))) ", codAfiliado));
            pObjLista.Condicion = sqlCondicion.ToString();
            pObjLista.CargarDatos();
            if (pObjLista.DataSource == null && pObjLista.DataSource.Rows.Count == 1)
                throw new ApplicationException("Afiliado no Asociado.");
            List<AfiliadoItem> listaAfiliados = new List<AfiliadoItem>();
            if (pObjLista.DataSource != null && pObjLista.DataSource.Rows.Count > 0)
            {
                for (int i = 0; i < pObjLista.DataSource.Rows.Count; i++)
                {
                    AfiliadoItem nuevoAfiliado = new AfiliadoItem();
                    nuevoAfiliado.NumeroDocumento = pObjLista.DataSource.Rows[i]["Codigo"].ToString();
                    nuevoAfiliado.NombreCompleto = pObjLista.DataSource.Rows[i]["Descripcion"].ToString();
                    listaAfiliados.Add(nuevoAfiliado);
                }
            }

            return listaAfiliados;
        }
        #endregion
    }
    /// <summary>
    /// LsSel over one table whose code and description columns come back as the Codigo and
    /// Descripcion the affiliate methods read. The constructor only copies the three optional item
    /// flags onto the matching base properties.
    /// </summary>
    public class ListasFM : LsSel
    {
        
        public ListasFM(Motor motor, string tabla, string codigo, string descripcion, bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) : base(motor, tabla, codigo, descripcion, false)
        {
            this.AgregarItemTodo = agregarItemTodo;
            this.AgregarSeleccionar = agregarItemSeleccionar;
            this.AgregarItemNinguno = agregarItemNinguno;
        }
    }
}
