using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace EVROLIN.HG.Proceso
{
    public class GestorConsultaPrc : BasePrc
    {
        private DataTable DataSourceCodigoConsulta;
        /// <summary>
        /// Rows of the last query definition loaded by Cargar or CargarCodigoConsulta.
        /// </summary>
        private GestorConsultaDs.Consulta_TDCDataTable dtDatos;
        private GestorConsultaDs.Consulta_TDCRow drDato;

        /// <summary>
        /// Shared data object whose tables receive the results of most methods here; it is created
        /// with the instance and kept for its lifetime.
        /// </summary>
        public GestorConsultaBD bdGestorConsulta;

        public GestorConsultaPrc(Motor Motor) : base(Motor)
        {
            bdGestorConsulta = new GestorConsultaBD(Motor);
        }

        public void Cargar(string ConsultaBase, string CodConsulta)
        {
            // The permission check runs first, so a user without S on the base query gets an
            // exception and nothing is loaded.
            ValidarSeguridadConsulta(ConsultaBase, "S");
            bdGestorConsulta.SeleccionarConsulta_TDC(CodConsulta);

            dtDatos = bdGestorConsulta.DataSource;

        }

        /// <summary>
        /// Fills the data layer's code list with the distinct values of Campo, taken from the first
        /// table of the query that holds that column. Tables come from the base query when the row
        /// has one, otherwise from the query itself. Example: alias E, Campo Nombre, TextoFrom
        /// "from Empleado E" and TextoWhere "where E.Activo=1" give " Select Distinct E.Nombre from
        /// Empleado E where E.Activo=1 Order by E.Nombre". If no table has the column, nothing is
        /// loaded.
        /// </summary>
        public void CargarCodigoConsulta(string CodConsulta, string Campo)
        {
            string Texto = "";

            bdGestorConsulta.SeleccionarConsulta_TDC(CodConsulta);

            dtDatos = bdGestorConsulta.DataSource;

            //Buscar la consulta donde esta la Columna requerida
            foreach (GestorConsultaDs.Consulta_TDCRow drDato in dtDatos)
            {
                //Seleccionamos las tablas
                if (!drDato.IsCodConsultaBaseNull())
                    bdGestorConsulta.CargarTablaConsulta_TDC(drDato.CodConsultaBase.ToString());
                else
                    bdGestorConsulta.CargarTablaConsulta_TDC(drDato.CodConsulta.ToString());

                GestorConsultaDs.TablaConsultaDataTable dtTablas = (GestorConsultaDs.TablaConsultaDataTable)bdGestorConsulta.DataSourceTablaConsulta;

                foreach (GestorConsultaDs.TablaConsultaRow dr in dtTablas)
                {
                    if (bdGestorConsulta.ExisteCampo(dr.Tabla, Campo))
                    {
                        // The format adds no FROM or WHERE keyword, so both must come from the
                        // stored texts.
                        Texto = string.Format(" Select Distinct {0}.{1} {2} {3} Order by {0}.{1}",
                                        dr.Alias, Campo, drDato.TextoFrom, drDato.TextoWhere);
                        bdGestorConsulta.CargarCodigoConsulta(Texto);
                        // Stops at the first match, so later tables and query rows are not
                        // searched.
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Asks the security module for a SQL check on this query and permission; an empty string
        /// means there is nothing to check. Otherwise the check is run, and if no row comes back
        /// the " " default is returned, which throws.
        /// </summary>
        public void ValidarSeguridadConsulta(string Consulta, string Permiso)
        {
            string Consulta1 = "";

            Consulta1 = Motor.Seguridad.PermisoSql("=" + Motor.Sql.Cadena(Consulta), Permiso);

            if (Consulta1 != "")
            {
                if (Motor.LeerEscalar(Consulta1, " ").ToString() == " " )
                    throw new ApplicationException("No tiene el permiso necesario para esta accion, sobre esta consulta");
            }
        }
        public void CargarParametro(string Tabla, string Columna)
        {
            bdGestorConsulta.CargarParametrosEntrada(Tabla, Columna);
        }
        /// <summary>
        /// Builds an AND chain of equality conditions for the query's parameters. It reads an XML
        /// document in which each parameter is an element named after it, with a Valor child. Dates
        /// must pass Validar.EsFecha and are formatted by Motor.Sql.Fecha; numbers must pass
        /// Validar.EsNumero and go in as written; text must be non-empty and is quoted by
        /// Motor.Sql.Cadena. An empty or invalid value throws with the parameter's name. Example: a
        /// numeric parameter on column E.Edad with Valor 30 gives "and (E.Edad= 30)".
        /// </summary>
        public string ValidarParamObligatorio(string ParaXML, string CodConsulta)
        {
            string WhereCommand = "";
            //carga los parametros  
            XmlDocument xdoc = new XmlDocument();
            xdoc.LoadXml(ParaXML);
            XmlNode xnod = xdoc.GetElementsByTagName("ParamObligatorio")[0];

            bdGestorConsulta.CargarParametros(CodConsulta);
            GestorConsultaDs.ParametroDataTable dtDatos = (GestorConsultaDs.ParametroDataTable)bdGestorConsulta.DataSourceParametro;

            foreach (GestorConsultaDs.ParametroRow dr in dtDatos)
            {
                // Only the first element with the parameter's name is read.
                XmlNode filtro = xdoc.GetElementsByTagName(dr.Parametro)[0];

                // Parameters whose TipoDato is not F, N or C add no condition.
                switch (dr.TipoDato)
                {
                    case "F":

                        if (filtro.SelectSingleNode("Valor").InnerText == ""
                            || !(Validar.EsFecha(filtro.SelectSingleNode("Valor").InnerText)))
                            throw new ApplicationException(dr.Parametro + " no es valido");
                        // Conditions are joined with no separator, giving text such as "and (A=
                        // 1)and (B= 2)".
                        if (WhereCommand == "")
                            WhereCommand = string.Format("and ({0}= {1})", dr.Columna, Motor.Sql.Fecha(filtro.SelectSingleNode("Valor").InnerText));
                        else
                            WhereCommand += string.Format("and ({0}= {1})", dr.Columna, Motor.Sql.Fecha(filtro.SelectSingleNode("Valor").InnerText));
                        break;

                    case "N":
                        if (filtro.SelectSingleNode("Valor").InnerText == ""
                            || !(Validar.EsNumero(filtro.SelectSingleNode("Valor").InnerText)))
                            throw new ApplicationException(dr.Parametro + " no es valido");
                        if (WhereCommand == "")
                            WhereCommand = string.Format("and ({0}= {1})", dr.Columna, filtro.SelectSingleNode("Valor").InnerText);
                        else
                            WhereCommand += string.Format("and ({0}= {1})", dr.Columna, filtro.SelectSingleNode("Valor").InnerText);
                        break;

                    case "C":
                        if ((filtro.SelectSingleNode("Valor").InnerText == "")
                            || filtro.SelectSingleNode("Valor").InnerText == "")
                                throw new ApplicationException(dr.Parametro + " no es valido");
                        if (WhereCommand == "")
                            WhereCommand = string.Format("and ({0}= {1})", dr.Columna, Motor.Sql.Cadena(filtro.SelectSingleNode("Valor").InnerText));
                        else
                            WhereCommand += string.Format("and ({0}= {1})", dr.Columna, Motor.Sql.Cadena(filtro.SelectSingleNode("Valor").InnerText));
                        break;
                }
            }
            return WhereCommand;
        }
        public void CargarParametros(string CodConsulta)
        {
            bdGestorConsulta.CargarParametros(CodConsulta);

        }
        public void CargarParamEntradaObligatorio(string CodConsulta)
        {
            bdGestorConsulta.CargarParamEntradaObligatorio(CodConsulta);
        }
        public void CargarColumnas(string Tabla)
        {
            bdGestorConsulta.SeleccionarTablaColumna_TDC(Tabla);
        }
        /// <summary>
        /// Returns join conditions for each table named in a comma-separated FROM list, using the
        /// relations the data layer finds for that table and base query. Each entry is trimmed and
        /// cut at its first space, so "Cargo C" looks up Cargo. Each relation adds "and
        /// DepAlias.Campo=RefAlias.Campo ". The result starts with one space and stays " " when no
        /// relation is found.
        /// </summary>
        public string GenerarTextoRelacion(string TextoFromTablasAuxiliares, string CodConsultaBase)
        {
            GestorConsultaDs.RelacionTablaDataTable dtRelacionTabla;

            string Resultado = " ";

            int longitud = -1;

            char coma = Convert.ToChar(",");

            //separamos los valores en un arreglo
            string[] sCampos = TextoFromTablasAuxiliares.Split(coma);

            longitud = sCampos.Length;

            for (int i = 0; i < longitud; i++)
            {
                //Seleccionamos mediante el arreglo

                string[] sCampos2 = sCampos[i].Trim().Split(new[] { ' ' });

                bdGestorConsulta.SelRelacionTablaxTablaReferida(sCampos2[0], CodConsultaBase);
                dtRelacionTabla = (GestorConsultaDs.RelacionTablaDataTable)bdGestorConsulta.DataSourceRelacionTabla;

                foreach (GestorConsultaDs.RelacionTablaRow dr in dtRelacionTabla)
                {
                    Resultado += string.Format("and {0}.{1}={2}.{3} ", dr.AliasDependiente, dr.CampoDependiente,
                                          dr.AliasReferido, dr.CampoReferido);
                }
            }
            return Resultado;
        }

        /// <summary>
        /// Adds to the base FROM text each table of the base query whose alias the select or where
        /// text uses but the FROM text lacks. An alias counts as used when it appears in upper case
        /// followed by a dot; it counts as present in FROM only as a whole word. Example: base
        /// "from Empleado E", table Cargo with alias C and select "E.Nombre, C.Descripcion" give
        /// "FROM EMPLEADO E,Cargo C". The base text is upper-cased, but added names keep their
        /// stored case.
        /// </summary>
        public string GenerarTextoFrom(string TextoSelect, string TextoWhere, string sTextoFromBase, string CodConsultaBase)
        {
            GestorConsultaDs.TablaConsultaDataTable dtDatosTablas;

            string SqlFrom = sTextoFromBase.ToUpper();
            string StrConsecutivo = "";
            string SqlAliasBD = "";

            int PosTextoSelect = -1;
            int PosTextoWhere = -1;
            int PosSqlFromBase = -1;

            bdGestorConsulta.CargarTablaConsulta_TDC(CodConsultaBase);
            dtDatosTablas = (GestorConsultaDs.TablaConsultaDataTable)bdGestorConsulta.DataSourceTablaConsulta;

            foreach (GestorConsultaDs.TablaConsultaRow drDato in dtDatosTablas)
            {
                SqlAliasBD = drDato.Alias.ToUpper();
                StrConsecutivo = drDato.Alias.ToUpper() + ".";

                PosTextoSelect = TextoSelect.ToUpper().IndexOf(StrConsecutivo);

                // The where text is searched only when the select text has no match.
                if (PosTextoSelect == -1)
                {
                    PosTextoWhere = TextoWhere.ToUpper().IndexOf(StrConsecutivo);
                }

                if ((PosTextoSelect != -1) || !(PosTextoWhere == -1))
                {
                    // The lookarounds keep an alias such as E from matching inside EMPLEADO.
                    Match mAlias = Regex.Match(SqlFrom, @"(?<!\w)" + Regex.Escape(SqlAliasBD) + @"(?!\w)");
                    PosSqlFromBase = mAlias.Success ? mAlias.Index : -1;

                    if (PosSqlFromBase == -1)
                    {
                        SqlFrom = SqlFrom + "," + drDato.Tabla + " " + drDato.Alias;
                    }
                }
            }
            return SqlFrom;
        }

        /// <summary>
        /// CondicionBase, SelectBase and TablasBase each read one stored text field of the base
        /// query and return it as a string.
        /// </summary>
        public string CondicionBase(string CodConsultaBase)
        {
            return bdGestorConsulta.CampoConsulta_TDC(CodConsultaBase, "TextoWhere").ToString();
        }

        public string SelectBase(string CodConsultaBase)
        {
            return bdGestorConsulta.CampoConsulta_TDC(CodConsultaBase, "TextoSelect").ToString();
        }

        public void ActualizarConsulta(string CodConsultaBase, string CodConsulta, string TextoSelect,
                                       string TextoFrom, string TextoWhere, string TextoGroupBy, string TextoOrderBy)
        {
            ValidarSeguridadConsulta(CodConsultaBase, "U");
            bdGestorConsulta.ActualizarConsulta_TDC(CodConsulta, TextoSelect, TextoFrom, TextoWhere, TextoGroupBy, TextoOrderBy);
        }
        public void ActualizarConsultaConexion(string CodConsulta, string CodConexion, string Consulta, string TextoSelect,
                                       string TextoFrom, string TextoWhere, string TextoGroupBy, string TextoOrderBy)
        {
            ValidarSeguridadConsulta(CodConsulta, "U");
            bdGestorConsulta.ActualizarConsultaConexion(CodConsulta, CodConexion, Consulta, TextoSelect, TextoFrom, TextoWhere, TextoGroupBy, TextoOrderBy);
        }
        /// <summary>
        /// Checks insert permission on the base query, not on the new code.
        /// </summary>
        public void InsertarConsulta(string CodConsulta, string Consulta, string Descripcion, string Usuario, string TextoSelect,
                               string TextoFrom, string TextoWhere, string TextoOrderBy, string CodConsultaBase, decimal Opciones)
        {
            ValidarSeguridadConsulta(CodConsultaBase, "I");
            bdGestorConsulta.InsertarConsulta_TDC(CodConsulta, Consulta, Descripcion, Usuario, TextoSelect, TextoFrom, TextoWhere, TextoOrderBy, CodConsultaBase, Opciones);
        }

        /// <summary>
        /// Checks delete permission on the base query, then removes the query definition and after
        /// it the connection row for the certificate's entity.
        /// </summary>
        public void EliminarConsulta(string CodConsultaBase, string CodConsulta)
        {
            ValidarSeguridadConsulta(CodConsultaBase, "D");
            bdGestorConsulta.BorrarConsulta_TDC(CodConsulta);
            bdGestorConsulta.BorrarConsultaConexion(CodConsulta, Motor.Certificado.Entidad);
        }

        public string TablasBase(string CodConsultaBase)
        {
            return bdGestorConsulta.CampoConsulta_TDC(CodConsultaBase, "TextoFrom").ToString();
        }

        public string ValorxDefecto(string Tabla, string Columna)
        {
            return bdGestorConsulta.ObtenerValorxDefecto(Tabla, Columna);
        }

        public string ControlVisual(string Tabla, string Columna)
        {
            string sTipoParametro = "";
            string sControlVisual = "";

            //se trae el tipoParametro
            sTipoParametro = bdGestorConsulta.ObtenerParametroTipo(Tabla, Columna);

            //Se trae el control visual
            sControlVisual = bdGestorConsulta.ObtenerControlVisual(sTipoParametro);

            return sControlVisual;
        }

        /// <summary>
        /// Adds one ColumnasSelect row per comma-separated piece, untrimmed: "a, b" gives "a" and "
        /// b", and an empty text gives one empty row.
        /// </summary>
        public void CargarSelect(string Texto)
        {
            int longitud, i;
            char coma = Convert.ToChar(",");
            string[] sCampos = Texto.Split(coma);
            longitud = sCampos.Length;
            for (i = 0; i < longitud; i++)
            {
                bdGestorConsulta.dsGestorConsulta.ColumnasSelect.AddColumnasSelectRow(sCampos[i]);
            }
        }

        /// <summary>
        /// Splits the text the same way as CargarSelect, into ColumnasOrder.
        /// </summary>
        public void CargarOrder(string Texto)
        {
            int longitud, i;
            char coma = Convert.ToChar(",");
            string[] sCampos = Texto.Split(coma);
            longitud = sCampos.Length;
            for (i = 0; i < longitud; i++)
            {
                bdGestorConsulta.dsGestorConsulta.ColumnasOrder.AddColumnasOrderRow(sCampos[i]);
            }
        }

        /// <summary>
        /// Splits a WHERE text into conditions at each AND(. The text is upper-cased and its spaces
        /// removed, each AND( becomes a [ marker, and the text is split on that marker; the first
        /// piece, before any AND, is dropped. Example: "and (a = 1) and (b=2)" becomes
        /// "[(A=1)[(B=2)" and adds "(A=1)" and "(B=2)".
        /// </summary>
        public void CargarFiltroGestor(string Texto)
        {
            int longitud, i;
            string txt = Texto;
            txt = txt.ToUpper().Replace(" ", "");
            txt = txt.Replace("AND(", "[(");

            char coma = Convert.ToChar("[");
            string[] sCampos = txt.Split(coma);
            longitud = sCampos.Length;
            for (i = 1; i < longitud; i++)
            {
                bdGestorConsulta.dsGestorConsulta.Condiciones.AddCondicionesRow(sCampos[i]);
            }
        }

        /// <summary>
        /// True when the current user has a Usuario_TH row with the GestorConsulta role in
        /// RolUsuario_TH; otherwise the DBNull default comes back and the result is false.
        /// </summary>
        public bool ValidarRolGestorConsulta()
        {
            object resultado;
            resultado = this.Motor.LeerEscalar("Select 1 from Usuario_TH U where Usuario=" + this.Motor.Sql.Cadena(Motor.Certificado.Usuario) + " and Exists(Select * From RolUsuario_TH RU Where U.Usuario = RU.Usuario and RU.Rol='GestorConsulta')", DBNull.Value);
            if (resultado == DBNull.Value) return false;
            else return true;
        }

        /// <summary>
        /// From here on, lookups use their own GestorConsultaBD, disposed before returning, instead
        /// of the shared field.
        /// </summary>
        public GestorConsultaDs.ConsultaFiltroDataTable Filtro(string sCodModulo)
        {
            using (var bdGestorConsulta = new GestorConsultaBD(Motor))
            {
                bdGestorConsulta.CargarConsultaFiltro(sCodModulo);
                return bdGestorConsulta.DataSourceConsultaFiltro;
            }
        }

        public GestorConsultaDs.Consulta_TDCRow Seleccionar(string sCodConsulta)
        {
            using (var bdGestorConsulta = new GestorConsultaBD(Motor))
            {
                bdGestorConsulta.SeleccionarConsulta_TDC(sCodConsulta);
                // Returns null when no definition has this code.
                return bdGestorConsulta.DataSource.FirstOrDefault();
            }
        }

        public GestorConsultaDs.MODULO_THDataTable FiltroModulo()
        {
            using (var bdGestorConsulta = new GestorConsultaBD(Motor))
            {
                return bdGestorConsulta.FiltroModulo();
            }
        }

        public GestorConsultaDs.TABLA_TDCDataTable FiltroTabla(string Id)
        {
            using (var bdGestorConsulta = new GestorConsultaBD(Motor))
            {
                return bdGestorConsulta.FiltroTabla(Id);
            }
        }

        public GestorConsultaDs.TABLACAMPODataTable FiltroCampo(string Tabla)
        {
            using (var bdGestorConsulta = new GestorConsultaBD(Motor))
            {
                return bdGestorConsulta.FiltroCampo(Tabla);
            }
        }

        public GestorConsultaDs.TABLA_TDCRow SeleccionarTabla(string Tabla)
        {
            using (var bdGestorConsulta = new GestorConsultaBD(Motor))
            {
                return bdGestorConsulta.SeleccionarTabla(Tabla);
            }
        }

        /// <summary>
        /// This overload also stores a connection row for the certificate's entity, with the same
        /// texts and an empty final value.
        /// </summary>
        public void InsertarConsulta(string CodConsulta, string Consulta, string Descripcion, string Usuario,
            string TextoSelect, string TextoFrom, string TextoWhere, string TextoOrderBy,
            string CodConsultaBase, decimal Opciones, decimal peso)
        {
            ValidarSeguridadConsulta(CodConsultaBase, "I");
            bdGestorConsulta.InsertarConsulta(CodConsulta, Consulta, Descripcion, Usuario, TextoSelect, TextoFrom, TextoWhere,
                                                                                                     TextoOrderBy, CodConsultaBase, Opciones, peso);

            bdGestorConsulta.InsertarConsultaConexion(CodConsulta, Motor.Certificado.Entidad, Consulta, TextoSelect, TextoFrom, TextoWhere,
                                                                                                     TextoOrderBy, String.Empty);
        }

        /// <summary>
        /// Returns the module filter command from the data layer, passing 1 as its second argument.
        /// </summary>
        public IDbCommand CargarFiltro(string CodModulo)
        {
            var bdGestor = new GestorConsultaBD(Motor);
            return bdGestor.CargarConsultaFiltro(CodModulo, 1);
        }
    }
}
