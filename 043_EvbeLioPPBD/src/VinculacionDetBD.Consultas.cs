/*
 * Mostly read-only lookups over the detail rows of a vinculacion (VinculacionDet_TPP) and the
 * tables around them: Vinculacion_TPP, Liquidacion_TCL, LiquidacionBase_TCL, Frecuencia_TCL and
 * the cargo and catalog tables. Each method builds one SQL statement, reads a single scalar
 * through Motor.LeerEscalar with its own fallback value, and converts the result to decimal,
 * string, bool, object or DateTime. Most statements splice values in through
 * Motor.Sql.Numero/Cadena/Fecha or ToString; a few bind parameters with Motor.CrearParam and
 * ValorParam on a command built from cnBD. Some methods depend on others:
 * VerificaSiEsPrimerRegistro calls MaximaNominaPagada, ObtenerFechaIniLiq calls both
 * Frecuencia_TCL readers, and BorrarLiquidacion hands off to EjecutarBorrarLiquidadcion.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.Comun;
using System.Data.SqlClient;
using System.Data.OracleClient;

namespace EvbeLio.PP.BD
{
    public partial class VinculacionDetBD : BaseBD
    {
        /// <summary>
        /// Identifies a detail row by the pair NumVinculacion + VinculacionDet and reads its
        /// CodEsquema. The scalar goes through Convert.ToString and then decimal.Parse. The "0"
        /// fallback therefore parses as 0, and any non-numeric text makes decimal.Parse throw.
        /// </summary>
        public decimal ObtenerCodEsquema(decimal NumVinculacion, decimal VinculacionDet)
        {
            string sql;
            sql = " Select CodEsquema From VinculacionDet_TPP where NumVinculacion="+ Motor.Sql.Numero(NumVinculacion) + " and VinculacionDet="+ Motor.Sql.Numero(VinculacionDet);
            decimal CodEsquema = decimal.Parse(Convert.ToString(Motor.LeerEscalar(sql, "0")));
            return CodEsquema;
        }

        /// <summary>
        /// Reads CODEMPLEADO from the parent header row in vinculacion_tpp, not from the detail
        /// table. Like ObtenerCodEsquema, it parses a "0" fallback to 0.
        /// </summary>
        public decimal ObtenerCodEmpleado(decimal NumVinculacion)
        {
            string sql;
            sql = " Select CODEMPLEADO From vinculacion_tpp where NumVinculacion=" + Motor.Sql.Numero(NumVinculacion);
            decimal CodEmpleado = decimal.Parse(Convert.ToString(Motor.LeerEscalar(sql, "0")));
            return CodEmpleado;
        }

        /// <summary>
        /// Reads NIVEL for one CODDEPENDENCIA from DEPENDENCIA_TEO and parses it as decimal, with
        /// "0" as the fallback.
        /// </summary>
        public decimal GetDependenceLevel(string CodDependencia)
        {
            string sql;
            sql = "  SELECT NIVEL FROM DEPENDENCIA_TEO WHERE CODDEPENDENCIA=" + Motor.Sql.Cadena(CodDependencia);
            decimal Nivel = decimal.Parse(Convert.ToString(Motor.LeerEscalar(sql, "0")));
            return Nivel;
        }

        /// <summary>
        /// Reads the DEPENDENCIA text from the same DEPENDENCIA_TEO row that GetDependenceLevel
        /// uses. The empty-string fallback is returned as is.
        /// </summary>
        public string GetDependenceName(string CodDependencia)
        {
            string sql;
            sql = "  SELECT DEPENDENCIA FROM DEPENDENCIA_TEO WHERE CODDEPENDENCIA=" + Motor.Sql.Cadena(CodDependencia);
            string Dependencia = Convert.ToString(Motor.LeerEscalar(sql, string.Empty));
            return Dependencia;
        }

        /// <summary>
        /// Reads CodCentroCosto for one detail row; the local named CodEsquema holds that value
        /// here. The integer fallback 0 comes back as the string "0".
        /// </summary>
        public string ObtenerCentroCosto(decimal NumVinculacion, decimal VinculacionDet)
        {
            string sql;

            sql = " Select CodCentroCosto From VinculacionDet_TPP where NumVinculacion=" + Motor.Sql.Numero(NumVinculacion) + " and VinculacionDet="+ Motor.Sql.Numero(VinculacionDet);
            string CodEsquema = Convert.ToString(Motor.LeerEscalar(sql, 0));
            return CodEsquema;
        }

        /// <summary>
        /// Returns true when some other detail row of this vinculacion spans FechaIni strictly.
        /// That row must start before FechaIni and either end after it or have no FechaFin. Rows
        /// with a Liquidacion_TCL entry in Estado 'H' are ignored. Example: an open-ended row
        /// starting on day 1 and FechaIni on day 15 give true; a row ending exactly on day 15 does
        /// not count.
        /// </summary>
        public bool VerificaSiEsRegistroIntermedio(decimal NumVinculacion, string FechaIni)
        {
            string sql,Registro;

            sql="Select 1 From VinculacionDet_TPP Vd Where Vd.NumVinculacion = "+ NumVinculacion.ToString()+ " and Vd.FechaIni <" + Motor.Sql.Fecha(FechaIni) + " and (Vd.FechaFin > " + Motor.Sql.Fecha(FechaIni) + " or Vd.FechaFin is null) and not exists(Select * from Liquidacion_TCL L Where L.NumVinculacion=Vd.NumVinculacion and L.VinculacionDet=Vd.VinculacionDet and L.Estado='H')";
            Registro = Motor.LeerEscalar(sql, "").ToString();
            if (Registro != "")
                return true;
            else
                return false;
        }

        /// <summary>
        /// The result is inverted compared with VerificaSiEsRegistroIntermedio. It returns false
        /// when a row without an 'H' liquidation starts after the latest paid payroll date from
        /// MaximaNominaPagada and before FechaIni. It returns true when there is no such row.
        /// Example: last paid date day 10, an existing row from day 12 and FechaIni day 20 give
        /// false.
        /// </summary>
        public bool VerificaSiEsPrimerRegistro(decimal NumVinculacion, string FechaIni)
        {
            string sql, Registro;

            sql = "Select 1 From VinculacionDet_TPP Vd Where Vd.NumVinculacion = " + NumVinculacion.ToString() + " and Vd.FechaIni <" + Motor.Sql.Fecha(FechaIni) + " and vd.FechaIni>" + Motor.Sql.Fecha(MaximaNominaPagada().ToString()) + " and not exists(Select * from Liquidacion_TCL L Where L.NumVinculacion=Vd.NumVinculacion and L.VinculacionDet=Vd.VinculacionDet and L.Estado='H')";
            Registro = Motor.LeerEscalar(sql, "").ToString();
            if (Registro != "")
                return false;
            else
                return true;
        }

        /// <summary>
        /// Checks whether the Grado value appears anywhere in CargoValor_TPP. Any non-empty scalar
        /// counts as valid.
        /// </summary>
        public bool ValidarGrado(string Grado)
        {
            string sql, Registro;

            sql = "Select distinct Grado From CargoValor_TPP  Where Grado = " + Motor.Sql.Cadena(Grado);
            Registro = Motor.LeerEscalar(sql, "").ToString();
            if (Registro != "")
                return true;
            else
                return false;
        }

        /// <summary>
        /// Finds a row of the employee whose period strictly spans FechaIni, leaving out rows whose
        /// FechaCreacion equals the given one. This keeps the record being edited from matching
        /// itself. It returns that VinculacionDet, or "" when nothing is read.
        /// </summary>
        public string VerificaRegistroEditar(decimal CodEmpleado, string FechaIni, string FechaCreacion)
        {
            string sql;

            sql = "Select VinculacionDet From VinculacionDet_TPP  Where CodEmpleado = "+CodEmpleado.ToString()+" and FechaIni < "+Motor.Sql.Fecha(FechaIni)+" and (FechaFin > "+Motor.Sql.Fecha(FechaIni)+" or FechaFin is null)  and FechaCreacion <> "+Motor.Sql.Fecha(FechaCreacion) ;
            string Registro = Motor.LeerEscalar(sql, "").ToString();
            return Registro;
        }

        /// <summary>
        /// Computes the next detail number as max(VinculacionDet) + 1 within the vinculacion. For
        /// example, a max of 3 gives 4, and the decimal.Zero fallback gives 1. The query runs on
        /// its own connection from Motor.CrearConnection rather than cnBD, and both command and
        /// connection are disposed before returning. The (decimal) cast needs the scalar to be a
        /// boxed decimal.
        /// </summary>
        public decimal CalculaVinculacionDet(decimal NumVinculacion)
        {
            IDbConnection cn = Motor.CrearConnection();
            IDbCommand cmd = Motor.CrearCommand(cn);
            cmd.CommandText = "Select max(VinculacionDet) From VinculacionDet_TPP Where NumVinculacion=" + Motor.CrearParam(cmd, "NumVinculacion");
            Motor.ValorParam(cmd, "NumVinculacion", NumVinculacion);
            decimal VinculacionDet = (decimal)Motor.LeerEscalar(cmd, decimal.Zero) + decimal.One;
            cmd.Dispose();
            cn.Dispose();
            cmd = null;
            cn = null;
            return VinculacionDet;
        }

        /// <summary>
        /// Counts every detail row of the employee across all their vinculaciones and returns the
        /// count as decimal.
        /// </summary>
        public decimal CalculaTipoInsercion(decimal CodEmpleado)
        {
            string sql;

            sql = "Select count(*)Registros From VinculacionDet_TPP Where CodEmpleado=" + CodEmpleado.ToString();
            decimal TipoInsercion = decimal.Parse(Convert.ToString(Motor.LeerEscalar(sql, 0)));
            return TipoInsercion;
        }

        /// <summary>
        /// Returns true when the vinculacion has at least one detail row, based on a count compared
        /// with zero.
        /// </summary>
        public bool ExistenRegVinculacionDet(decimal NumVinculacion)
        {
            string sql;

            sql = "Select count(*)Registros From VinculacionDet_TPP Where NumVinculacion=" + NumVinculacion.ToString();
            decimal existe = decimal.Parse(Convert.ToString(Motor.LeerEscalar(sql, 0)));
            if (existe > decimal.Zero)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Counts Liquidacion_TCL rows of the vinculacion with CodProcedencia 1 or 4 and Estado
        /// 'A'. It calls EjecutarBorrarLiquidadcion only when that count is above zero, so an empty
        /// set does nothing.
        /// </summary>
        public void BorrarLiquidacion(decimal NumVinculacion)
        {
            string sql;
            sql = "Select count(*) from Liquidacion_TCL  Where NumVinculacion =" + NumVinculacion.ToString() + " and CodProcedencia in (1,4) and Estado='A'";
            decimal Registros = decimal.Parse(Convert.ToString(Motor.LeerEscalar(sql, 0)));
            if (Registros > decimal.Zero)
            {
                EjecutarBorrarLiquidadcion(NumVinculacion);
            }
        }

        /// <summary>
        /// Returns the raw TerminoDefinido text of the contracting level, or "", and leaves it to
        /// the caller to interpret the value.
        /// </summary>
        public string RequiereFechaFin(decimal CodNivelContratacion)
        {
            string sql;

            sql = "Select TerminoDefinido From NivelContratacion_TPP where CodNivelContratacion=" + CodNivelContratacion.ToString();
            string terminoDefinido = Convert.ToString(Motor.LeerEscalar(sql, ""));
            return terminoDefinido;
        }

        /// <summary>
        /// Returns HorasMes of the labour dedication as text rather than as a number, with "" as
        /// the fallback.
        /// </summary>
        public string HorasMes(decimal CodDedicacionLaboral)
        {
            string sql;

            sql = "Select HorasMes from DedicacionLaboral_TPP Where CodDedicacionLaboral=" + CodDedicacionLaboral.ToString();
            string HorasMes = Convert.ToString(Motor.LeerEscalar(sql, ""));
            return HorasMes;
        }

        /// <summary>
        /// Reads TipoSituacionLaboral and parses it as int. The fallback 0 parses to 0, while
        /// non-integer text would throw.
        /// </summary>
        public int TipoSituacionLaboral(decimal CodSituacionlaboral)
        {
            string sql;

            sql = "Select TipoSituacionLaboral from SituacionLaboral_TPP where CodSituacionLaboral=" + CodSituacionlaboral.ToString();
            int TipoSituacionLaboral = int.Parse(Convert.ToString(Motor.LeerEscalar(sql, 0)));
            return TipoSituacionLaboral;
        }

        /// <summary>
        /// Returns the situacionlaboral description. With the integer fallback 0, the method can
        /// return the string "0".
        /// </summary>
        public string DescripcionSituacionLaboral(decimal CodSituacionlaboral)
        {
            string sql;

            sql = "Select situacionlaboral from SituacionLaboral_TPP where CodSituacionLaboral=" + CodSituacionlaboral.ToString();
            string DescSituacionLaboral = Convert.ToString(Motor.LeerEscalar(sql, 0));
            return DescSituacionLaboral;
        }

        /// <summary>
        /// Returns TipoEsquema of the given esquema from Esquema_TCL as text, with "" as the
        /// fallback.
        /// </summary>
        public string ManejoContratistas(decimal CodEsquema)
        {
            string sql;

            sql = "Select TipoEsquema From Esquema_TCL Where CodEsquema=" + CodEsquema.ToString();
            string Contratistas = Convert.ToString(Motor.LeerEscalar(sql, ""));
            return Contratistas;
        }

        /// <summary>
        /// Returns the highest NumVinculacion recorded for the employee in Vinculacion_TPP,
        /// converted with ToString.
        /// </summary>
        public string VerificaEmpleadoVinculacion(decimal CodEmpleado)
        {
            string sql;

            sql = "Select max(NumVinculacion) From Vinculacion_TPP Where CodEmpleado = " + CodEmpleado.ToString();
            string Registro = Motor.LeerEscalar(sql,"").ToString();
            return Registro;
        }

        /// <summary>
        /// Returns a NumVinculacion of the employee that has no matching detail row, matched on
        /// both CodEmpleado and NumVinculacion. It returns "" when nothing is read.
        /// </summary>
        public string VerificaEmpleadoVinculacionDet(decimal CodEmpleado)
        {
            string sql;

            sql = "Select NumVinculacion from Vinculacion_TPP V  Where not exists (Select * From VinculacionDet_TPP VD Where VD.CodEmpleado = V.CodEmpleado  and V.NumVinculacion = VD.NumVinculacion) and V.CodEmpleado = " + CodEmpleado.ToString();
            string Registro = Motor.LeerEscalar(sql, "").ToString();
            return Registro;
        }

        /// <summary>
        /// True when the detail row has at least one Liquidacion_TCL entry in Estado 'H'.
        /// </summary>
        public bool VerificarVinculacionDetHistorico(decimal NumVinculacion, decimal VinculacionDet)
        {
            string sql;

            sql = "Select 1 from Liquidacion_TCL   where  NumVinculacion ="+ NumVinculacion.ToString()+" and VinculacionDet = "+VinculacionDet.ToString()+" and Estado ='H'";
            string Registro = Motor.LeerEscalar(sql, "").ToString();
            if (Registro != "")
                return true;
            else
                return false;
        }

        /// <summary>
        /// Same lookup as VerificarVinculacionDetHistorico but with no Estado filter, so a
        /// liquidation in any state makes it true.
        /// </summary>
        public bool VerificarVinculacionDetLiq(decimal NumVinculacion, decimal VinculacionDet)
        {
            string sql;

            sql = "Select 1 from Liquidacion_TCL   where  NumVinculacion =" + NumVinculacion.ToString() + " and VinculacionDet = " + VinculacionDet.ToString() ;
            string Registro = Motor.LeerEscalar(sql, "").ToString();
            if (Registro != "")
                return true;
            else
                return false;
        }

        /// <summary>
        /// Configuration entry 803 (default "1") supplies a CodVinculacionNovedad value that is
        /// spliced into the SQL unquoted. The query takes the latest FechaIni among this
        /// vinculacion's rows that carry that code. The method returns false when there is no such
        /// date or when the date falls after AFecha, and true otherwise. Example: latest date day
        /// 20 gives true for AFecha day 25 and false for day 15. Both values go through
        /// DateTime.Parse under the current culture.
        /// </summary>
        public bool ValidaRegistroRetroActivo(decimal NumVinculacion, string AFecha)
        {
            string sql;

            string vinculacionNovedad = Motor.LeerConfiguracion(803, "1");
            sql = "Select V.FechaIni from VinculacionDet_TPP V  Where V.FechaIni= (Select Max(Vd.FechaIni) From VinculacionDet_TPP VD Where Vd.CodVinculacionNovedad=" + vinculacionNovedad + " and V.NumVinculacion = VD.NumVinculacion) and V.NumVinculacion = " + NumVinculacion.ToString();
            object Registro = Motor.LeerEscalar(sql, "");
            if (Registro.ToString() != "")
            {
                if (DateTime.Parse(Registro.ToString()) > DateTime.Parse(AFecha))
                    return false;
                else
                    return true;
            }
            else return false;
        }

        /// <summary>
        /// Matches a row in one of two ways. The first is a row that starts exactly on FechaIni and
        /// ends after FechaFin or is open-ended. The second is a row that ends exactly on FechaFin
        /// and starts before FechaIni. So the given range must share one boundary with the row and
        /// sit inside it.
        /// </summary>
        public string BuscarVinculacionDetxHistoricos(decimal NumVinculacion, string FechaIni, string FechaFin)
        {
            string sql;
            sql = "Select V.VinculacionDet from VinculacionDet_TPP V Where ((V.FechaIni =" + Motor.Sql.Fecha(FechaIni) + @" and  (V.FechaFin >" + Motor.Sql.Fecha(FechaFin) + " or V.FechaFin is Null )) or (V.FechaFin =" + Motor.Sql.Fecha(FechaFin) + " and  (V.FechaIni <" + Motor.Sql.Fecha(FechaIni) + " ))) and V.NumVinculacion = " + NumVinculacion.ToString();

            string VinculacionDet = Motor.LeerEscalar(sql, "").ToString();
            return VinculacionDet;
        }

        /// <summary>
        /// Returns the row whose period contains Fecha inclusively, with an open FechaFin counting
        /// as no upper bound. It returns "" when none is read.
        /// </summary>
        public string BuscarVinculacionDetxFecha(decimal NumVinculacion, string Fecha)
        {
            string sql;
            sql = "Select V.VinculacionDet from VinculacionDet_TPP V  Where V.FechaIni <=" + Motor.Sql.Fecha(Fecha) + " and  (V.FechaFin >=" + Motor.Sql.Fecha(Fecha) + " or V.FechaFin is Null ) and V.NumVinculacion = " + NumVinculacion.ToString();

            string VinculacionDet = Motor.LeerEscalar(sql, "").ToString();
            return VinculacionDet;
        }

        /// <summary>
        /// Parameterized version of BuscarVinculacionDetxFecha. The "Fecha" parameter is created
        /// once with CrearParam and referenced again through NombreParam, so one bound value serves
        /// both comparisons. Only rows with TipoReg 2 or 3 are considered, and decimal.MinusOne is
        /// the fallback.
        /// </summary>
        public decimal BuscarVinculacionDetxFecha2(decimal NumVinculacion, DateTime Fecha)
        {
            decimal VinculacionDet;
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText = "Select V.VinculacionDet from VinculacionDet_TPP V  Where V.FechaIni <=" + Motor.CrearParam(cmd, "Fecha", DbType.Date, 0) + " and  (V.FechaFin >=" + Motor.NombreParam("Fecha") + " or V.FechaFin is Null ) and V.NumVinculacion = " + Motor.CrearParam(cmd, "NumVinculacion") + " and V.TipoReg in (2,3)";
                Motor.ValorParam(cmd, "Fecha", Fecha);
                Motor.ValorParam(cmd, "NumVinculacion", NumVinculacion);
                VinculacionDet = (decimal)Motor.LeerEscalar(cmd, decimal.MinusOne);
            }
            return VinculacionDet;
        }

        /// <summary>
        /// Counts the vinculacion's rows with TipoReg = 4 using the CrearParam overload that binds
        /// the value directly. The result is cast to decimal.
        /// </summary>
        public decimal ConteoRegistrosNoConfirmados(decimal NumVinculacion)
        {
            decimal Registros;
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText = "Select count(*) from VinculacionDet_TPP V  Where V.NumVinculacion = " + Motor.CrearParam(cmd, "NumVinculacion", NumVinculacion) + " and V.TipoReg = 4";
                Registros = (decimal)Motor.LeerEscalar(cmd);
            }
            return Registros;
        }

        /// <summary>
        /// Joins each detail row with TipoReg 2 or 3 to its Frecuencia_TCL row and returns that
        /// frequency's FechaIni. The result is an object with a DBNull.Value fallback, so callers
        /// must check for DBNull before converting.
        /// </summary>
        public object FechaInicioFrecuencia(decimal NumVinculacion)
        {
            object fecha;
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText = "Select F.FechaIni from VinculacionDet_TPP V, Frecuencia_TCL F where ( V.TipoReg =2 or v.tiporeg =3) and V.CodFrecuencia=F.CodFrecuencia  and NumVinculacion=" + Motor.CrearParam(cmd, "NumVinculacion");
                Motor.ValorParam(cmd, "NumVinculacion", NumVinculacion);
                fecha = Motor.LeerEscalar(cmd, DBNull.Value);
            }
            return fecha;
        }

        /// <summary>
        /// Looks for the row with TipoReg 2. decimal.Parse("2") concatenates as the text "2", and
        /// the fallback "0" is returned as a string.
        /// </summary>
        public string BuscarVinculacionDetActual(decimal NumVinculacion)
        {
            string sql;

            sql = "Select V.VinculacionDet from VinculacionDet_TPP V  Where  V.NumVinculacion = " + NumVinculacion.ToString()+ " and TipoReg = "+decimal.Parse("2");
            string VinculacionDet = Motor.LeerEscalar(sql,"0").ToString();
            return VinculacionDet;
        }

        /// <summary>
        /// Returns "X" when the vinculacion has any detail row, otherwise the empty-string
        /// fallback.
        /// </summary>
        public string ExisteVinculacionDet(decimal NumVinculacion)
        {
            string sql;

            sql = "Select 'X' from VinculacionDet_TPP V  Where  V.NumVinculacion = " + NumVinculacion.ToString();
            string VinculacionDet = Convert.ToString(Motor.LeerEscalar(sql, string.Empty));
            return VinculacionDet;
        }

        /// <summary>
        /// Finds the row immediately before the given VinculacionDet by FechaIni. The subquery
        /// takes the largest start date earlier than that row's own start date. Example: starts on
        /// days 1, 10 and 20, with the given row on day 20, resolve to the day-10 row. The count
        /// runs first so the method can throw ApplicationException when more than one row shares
        /// that date and the predecessor would be ambiguous. When the given row is the earliest,
        /// the count is 0 and nothing is read.
        /// </summary>
        public string BuscarVinculacionDetActualAnterior(decimal NumVinculacion, decimal VinculacionDet)
        {
            string sql;

            // Se valida cuantas vinculacion det tiene la vinculacion
            sql = "Select count(VinculacionDet) from VinculacionDet_TPP V1 where V1.FechaIni=" +
                 "(Select max(V2.FechaIni) from VinculacionDet_TPP V2,vinculaciondet_tpp v3 " +
                 "Where V2.NumVinculacion=V1.NumVinculacion and V3.NumVinculacion=V2.NumVinculacion and V2.FechaIni<V3.FechaIni and V3.VinculacionDet=" + VinculacionDet.ToString() + ") and NumVinculacion=" + NumVinculacion.ToString();
            decimal Registro = decimal.Parse(Motor.LeerEscalar(sql,0).ToString());
            if (Registro > decimal.One)
                throw new System.ApplicationException("Existen detalles vinculacion con fechas Iniciales iguales. NumVinculacion=" + NumVinculacion.ToString());

            sql = "Select VinculacionDet from VinculacionDet_TPP V1 where V1.FechaIni=" +
                 "(Select max(V2.FechaIni) from VinculacionDet_TPP V2,vinculaciondet_tpp v3 " +
                 "Where V2.NumVinculacion=V1.NumVinculacion and V3.NumVinculacion=V2.NumVinculacion and V2.FechaIni<V3.FechaIni and V3.VinculacionDet=" + VinculacionDet.ToString() + ") and NumVinculacion=" + NumVinculacion.ToString();
            
            string Registro1 = Motor.LeerEscalar(sql,"").ToString();
            return Registro1;
        }

        /// <summary>
        /// With no specific row fixed, V3 ranges over every row, so the subquery yields the
        /// second-latest distinct start date. Example: starts on days 1, 10 and 20 give the day-10
        /// row, which is the predecessor of the latest row. The same duplicate-date check raises
        /// ApplicationException when more than one row starts on that date.
        /// </summary>
        public string BuscarVinculacionDetActualAnterior2(decimal NumVinculacion)
        {
            string sql;

            // Se valida cuantas vinculacion det tiene la vinculacion
            sql = "Select count(VinculacionDet) from VinculacionDet_TPP V1 where V1.FechaIni=" +
                 "(Select max(V2.FechaIni) from VinculacionDet_TPP V2,vinculaciondet_tpp v3 " +
                 "Where V2.NumVinculacion=V1.NumVinculacion and V3.NumVinculacion=V2.NumVinculacion and V2.FechaIni<V3.FechaIni ) and NumVinculacion=" + NumVinculacion.ToString();
            decimal Registro = decimal.Parse(Motor.LeerEscalar(sql,0).ToString());
            if (Registro > decimal.One)
                throw new System.ApplicationException("Existen detalles vinculacion con fechas Iniciales iguales. NumVinculacion=" + NumVinculacion.ToString());

            sql = "Select VinculacionDet from VinculacionDet_TPP V1 where V1.FechaIni=" +
                 "(Select max(V2.FechaIni) from VinculacionDet_TPP V2,vinculaciondet_tpp v3 " +
                 "Where V2.NumVinculacion=V1.NumVinculacion and V3.NumVinculacion=V2.NumVinculacion and V2.FechaIni<V3.FechaIni and V2.FechaIni<V3.FechaIni ) and NumVinculacion=" + NumVinculacion.ToString();

            string Registro1 = Motor.LeerEscalar(sql, "").ToString();
            return Registro1;

        }

        /// <summary>
        /// Mirror of BuscarVinculacionDetActualAnterior. It uses the smallest start date later than
        /// the given row's start date, so starts on days 1, 10 and 20 with the given row on day 10
        /// give the day-20 row. The fallback "0" is returned as a string, and there is no
        /// duplicate-date check here.
        /// </summary>
        public string BuscarVinculacionDetActualSig(decimal NumVinculacion, decimal VinculacionDet)
        {
            string sql;

            sql = "Select VinculacionDet from VinculacionDet_TPP V1 where V1.FechaIni=" +
                 "(Select min(V2.FechaIni) from VinculacionDet_TPP V2,vinculaciondet_tpp v3 " +
                 "Where V2.NumVinculacion=V1.NumVinculacion and V3.NumVinculacion=V2.NumVinculacion and V2.FechaIni>V3.FechaIni and V3.VinculacionDet=" + VinculacionDet.ToString() + ") and NumVinculacion=" + NumVinculacion.ToString();

            string VinculacionDetSig = Convert.ToString(Motor.LeerEscalar(sql, "0"));
            return VinculacionDetSig;
        }

        /// <summary>
        /// Returns FechaIni of one detail row as a raw object, with a DBNull.Value fallback that
        /// the caller must handle.
        /// </summary>
        public object ObtenerFechaIni(decimal NumVinculacion, decimal VinculacionDet)
        {
            string sql;

            sql = "Select FechaIni from VinculacionDet_TPP V1 where NumVinculacion="+NumVinculacion.ToString()+" and VinculacionDet="+VinculacionDet.ToString();
            object FechaIni = Motor.LeerEscalar(sql, DBNull.Value);
            return FechaIni;
        }

        /// <summary>
        /// Same as ObtenerFechaIni but for FechaFin. An open-ended row can therefore produce
        /// DBNull.
        /// </summary>
        public object ObtenerFechaFin(decimal NumVinculacion, decimal VinculacionDet)
        {
            string sql;

            sql = "Select FechaFin from VinculacionDet_TPP V1 where NumVinculacion=" + NumVinculacion.ToString() + " and VinculacionDet=" + VinculacionDet.ToString();
            object FechaFin = Motor.LeerEscalar(sql, DBNull.Value);
            return FechaFin;
        }

        /// <summary>
        /// Finds the row that starts exactly on FechaIni. The parsed decimal is returned boxed as
        /// object, and the "0" fallback parses to 0.
        /// </summary>
        public object ObtenerVinculacionDet(decimal NumVinculacion, string FechaIni)
        {
            string sql;

            sql = "Select VinculacionDet from VinculacionDet_TPP V1 where NumVinculacion=" + NumVinculacion.ToString() + " and FechaIni=" + Motor.Sql.Fecha(FechaIni);
            decimal VinculacionDet = decimal.Parse(Convert.ToString(Motor.LeerEscalar(sql, "0")));
            return VinculacionDet;
        }

        /// <summary>
        /// Takes two steps. First it looks for the row whose period contains Fecha. Only when that
        /// yields 0 does it take the earliest row starting after Fecha. Example: rows starting on
        /// days 10 and 20 with Fecha on day 5 find no covering row, so the day-10 row is returned.
        /// Fecha is formatted with ToShortDateString before Motor.Sql.Fecha, so the current
        /// culture's date format applies.
        /// </summary>
        public decimal VinculacionDetImpHistoricos(decimal NumVinculacion, DateTime Fecha)
        {
            string sql;

            sql = "Select VinculacionDet from VinculacionDet_TPP  where NumVinculacion="+ NumVinculacion.ToString()+""
                  + " and FechaIni <="+Motor.Sql.Fecha(Fecha.ToShortDateString()) + " and (FechaFin>= "+Motor.Sql.Fecha(Fecha.ToShortDateString()) + " or FechaFin is null)";

            decimal VinculacionDet = decimal.Parse(Convert.ToString(Motor.LeerEscalar(sql, 0)));

            if (VinculacionDet == decimal.Zero)
            {
                sql = " Select Vd.VinculacionDet from VinculacionDet_TPP Vd Where Vd.NumVinculacion=" + NumVinculacion.ToString() + " and Vd.FechaIni =(Select Min(Vd2.FechaIni) from VinculacionDet_TPP Vd2"
                    + " Where Vd2.NumVinculacion=Vd.NumVinculacion and Vd2.FechaIni>" + Motor.Sql.Fecha(Fecha.ToShortDateString()) + ")";
                VinculacionDet = decimal.Parse(Convert.ToString(Motor.LeerEscalar(sql, 0)));
            }
            return VinculacionDet;

        }

        /// <summary>
        /// Treats the first eight characters of CodNomina as a yyyymmdd date and takes the latest
        /// one among payroll processes in Estado 'H'. The to_date and substr calls are Oracle SQL
        /// functions. The fallback is today's short date string. The DateTime.Parse and ParseFecha
        /// round trip returns the date without a time part.
        /// </summary>
        public DateTime MaximaNominaPagada()
        {
            string sql;

            sql = " Select max(to_date(substr(CodNomina,1,8),'yyyymmdd')) from ProcesoLIquidacion_TCL where Estado='H'";
            object FechaMaximaPagada = Motor.LeerEscalar(sql, DateTime.Now.ToShortDateString());
            DateTime Fecha = EVROLIN.HG.Comun.Fecha.ParseFecha(DateTime.Parse(FechaMaximaPagada.ToString()).ToShortDateString());
            return Fecha;
        }

        /// <summary>
        /// Uses a single space as both fallback and sentinel. It returns true when
        /// LiquidacionBase_TCL has an 'H' row for the vinculacion whose FechaIni..FechaFin range
        /// contains Fecha.
        /// </summary>
        public bool ExisteLiquidacionHistorica(decimal NumVinculacion, string Fecha)
        {
            string sql;
            sql = " Select NumVinculacion from LiquidacionBase_TCL where Numvinculacion=" + NumVinculacion.ToString()
                 + " and "+Motor.Sql.Fecha(Fecha)+" between FechaIni and FechaFin and Estado='H'";
            string Registro = Motor.LeerEscalar(sql, " ").ToString();
            if (Registro == " ")
                return false;
            else
                return true;
        }

        /// <summary>
        /// Reads BASICO by joining CARGOEMPRESA_TPP to CARGO_TPP and CARGOVALOR_TPP, using the
        /// grade and the value period that contains FechaInicial. The CODESQUEMA filter is added
        /// only when configuration entry 6226 equals "S" (case-insensitive) and CodEsquema is not
        /// blank; otherwise any esquema matches. The result is returned as text with a "" fallback.
        /// </summary>
        public string CalculaSalario(string CodCargoEmpresa, string Grado, string FechaInicial, string CodEsquema = null)
        {
            string Salario;
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText =
                    "SELECT BASICO " +
                    " FROM CARGO_TPP C, CARGOEMPRESA_TPP CE, CARGOVALOR_TPP CV" +
                    " WHERE C.CODCARGO = CE.CODCARGO AND CV.CODCARGO = C.CODCARGO" +
                    " AND CE.CODCARGOEMPRESA = " + Motor.Sql.Cadena(CodCargoEmpresa) +
                    " AND CV.GRADO=" + Motor.Sql.Cadena(Grado) +
                    " AND CV.FECHAINI <=" + Motor.Sql.Fecha(FechaInicial) +
                    " AND (CV.FECHAFIN >=" + Motor.Sql.Fecha(FechaInicial) + " OR CV.FECHAFIN IS NULL)" 
                    + (Motor.LeerConfiguracion(6226, "N").Equals("S", StringComparison.OrdinalIgnoreCase) ? (!string.IsNullOrWhiteSpace(CodEsquema) ? " AND CV.CODESQUEMA = " + Motor.Sql.Cadena(CodEsquema) : "") : "");
                Salario = Convert.ToString(Motor.LeerEscalar(cmd, ""));
            }
            return Salario;
        }

        /// <summary>
        /// Looks for a detail row whose period overlaps its frequency's period, tested by four
        /// BETWEEN checks. Under standard SQL a null FechaFin makes the BETWEEN checks that use it
        /// unknown, so an open-ended row matches only through its FechaIni. The row limit depends
        /// on Motor.Certificado.ProveedorBD: TOP 1 for SqlClient and ROWNUM = 1 for OracleClient.
        /// The fallback 0 converts to decimal 0.
        /// </summary>
        public decimal VinculacionDetActualFrecuencia(decimal NumVinculacion)
        {
            decimal vinculacionDet = default;

            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText =
                                    $@"SELECT {(Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient ? "TOP 1" : string.Empty)}
                                        VD.VINCULACIONDET 

                                      FROM 
                                        FRECUENCIA_TCL FR 
                                      INNER JOIN  VINCULACIONDET_TPP VD ON VD.CODFRECUENCIA = FR.CODFRECUENCIA
                                      WHERE
                                        VD.NUMVINCULACION = {Motor.CrearParam(cmd, "NumVinculacion", NumVinculacion)}
                                        AND VD.FECHAINI IS NOT NULL
                                        AND
                                        (
                                        VD.FECHAINI BETWEEN FR.FECHAINI AND FR.FECHAFIN OR
                                        VD.FECHAFIN BETWEEN FR.FECHAINI AND FR.FECHAFIN OR 
                                        FR.FECHAINI BETWEEN VD.FECHAINI AND VD.FECHAFIN OR 
                                        FR.FECHAFIN BETWEEN VD.FECHAINI AND VD.FECHAFIN
                                        ){(Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient ? " AND ROWNUM = 1 " : string.Empty)}
                                      ORDER BY VD.VINCULACIONDET DESC ";
                vinculacionDet = Convert.ToDecimal(Motor.LeerEscalar(cmd, 0));
            }

            return vinculacionDet;
        }

        /// <summary>
        /// The CodCargoEmpresa argument is compared with Cargo_TPP.CodCargo, and the method returns
        /// that cargo's Grado, or "".
        /// </summary>
        public string BuscarGrado(string CodCargoEmpresa)
        {
            string sql;

            sql = "Select Grado  From Cargo_TPP C  Where C.CodCargo =" + Motor.Sql.Cadena(CodCargoEmpresa);
            string Grado = Motor.LeerEscalar(sql, "").ToString();
            return Grado;
        }

        /// <summary>
        /// Returns the FechaIni of an employee row that starts exactly on the given date, or "".
        /// Any non-empty result means the date is already taken.
        /// </summary>
        public string VerificaFechaIni(decimal CodEmpleado,string FechaIni)
        {
            string sql;

            sql = "Select FechaIni From VinculacionDet_TPP  Where CodEmpleado=" + CodEmpleado.ToString()+" and FechaIni = "+Motor.Sql.Fecha(FechaIni);
            string Fecha = Motor.LeerEscalar(sql, "").ToString();
            return Fecha;

        }

        /// <summary>
        /// True when another detail row of the same vinculacion, one with a different
        /// VinculacionDet, already has this FechaIniLiq. Excluding the current row lets an edit
        /// keep its own date.
        /// </summary>
        public bool ExisteFechaIniliq(decimal NumVinculacion, decimal VinculacionDet, string FechaIniLiq)
        {
            string sql;
            string FechaIni = "";
            sql = @"Select NumVinculacion From VinculacionDet_TPP 
                     Where NumVinculacion = " + NumVinculacion.ToString() + @"
                            and FechaIniLiq = " + Motor.Sql.Fecha(FechaIniLiq) + @"
                            and VinculacionDet <> " + VinculacionDet.ToString() + "";

            FechaIni = Motor.LeerEscalar(sql, "").ToString();
            if (FechaIni == "")
                return false;
            else
                return true;
        }

        /// <summary>
        /// Modo "I" looks for any employee row starting on or after FechaIni, with an inclusive
        /// upper bound when FechaFin is a valid date. Modo "U" uses strict bounds and also skips
        /// rows with the given FechaCreacion, which excludes the record being updated. Any other
        /// Modo leaves the statement text empty.
        /// </summary>
        public string CalculaFechaIni(decimal CodEmpleado, string FechaIni, string FechaFin, string Modo, string FechaCreacion)
        {
            string Registro = "";

            if (Modo == "I")
            {
                Registro = "Select FechaIni From VinculacionDet_TPP  Where CodEmpleado=" + CodEmpleado.ToString() + " and FechaIni >= " + Motor.Sql.Fecha(FechaIni);
                if (FechaFin != "" && EVROLIN.HG.Comun.Validar.EsFecha(FechaFin))
                     Registro = Registro + " and FechaIni <=" + Motor.Sql.Fecha(FechaFin);
            }
            else if (Modo == "U")
            {
                Registro = "Select FechaIni From VinculacionDet_TPP  Where CodEmpleado=" + CodEmpleado.ToString() + " and FechaIni > " + Motor.Sql.Fecha(FechaIni);
                if (FechaFin != "" && EVROLIN.HG.Comun.Validar.EsFecha(FechaFin))
                    Registro = Registro + " and FechaIni <" + Motor.Sql.Fecha(FechaFin);
                Registro=Registro + " and FechaCreacion <>" + Motor.Sql.Fecha(FechaCreacion);
            }
            string Fecha = Motor.LeerEscalar(Registro,"").ToString();
            return Fecha;
        }

        /// <summary>
        /// A single space in FechaFinLiqAnterior means there is no previous end date. In that case
        /// the candidate is the day after FechaIniLiqAnterior; otherwise it is the day after
        /// FechaFinLiqAnterior. The candidate is kept only if it falls inside the frequency's
        /// FechaIni..FechaFin; otherwise the previous start comes back unchanged. Example: previous
        /// end day 14 gives day 15, which is returned when the frequency covers days 1 to 31.
        /// </summary>
        public string ObtenerFechaIniLiq(string FechaIniLiqAnterior, string FechaFinLiqAnterior, decimal CodFrecuencia)
        {
            string FechaIniLiq=" ";
            DateTime FechaLiq;
            if (FechaFinLiqAnterior == " ")
            {
                if (Validar.EsFecha(FechaIniLiqAnterior))
                {
                    FechaLiq = Fecha.ParseFecha(FechaIniLiqAnterior);
                    FechaLiq = FechaLiq.AddDays(1);
                    FechaIniLiq = FechaLiq.ToShortDateString();
                }
            }
            else
            {
                if(Validar.EsFecha(FechaFinLiqAnterior))
                {
                    FechaLiq = Fecha.ParseFecha(FechaFinLiqAnterior);
                    FechaLiq = FechaLiq.AddDays(1);
                    FechaIniLiq = FechaLiq.ToShortDateString();
                }
            }
            if (Validar.EsFecha(FechaIniLiq))
            {
                if (Fecha.ParseFecha(FechaIniLiq) >= FechaIniFrecuencia_TCL(CodFrecuencia) && Fecha.ParseFecha(FechaIniLiq) <= Fecha.ParseFecha(FechaFinFrecuencia_TCL(CodFrecuencia)))
                    return FechaIniLiq;
                else
                    return FechaIniLiqAnterior;
            }
            else
            {
                return FechaIniLiqAnterior;
            }
        }

        /// <summary>
        /// Returns the frequency's FechaIni as a DateTime, using a fixed early DateTime as the
        /// fallback. The direct cast requires the scalar to be a DateTime.
        /// </summary>
        public DateTime FechaIniFrecuencia_TCL(decimal CodFreceuncia)
        {
            string Registro = "";
            Registro = " Select FechaIni from frecuencia_TCL where CodFrecuencia="+CodFreceuncia.ToString();
            DateTime Fecha = (DateTime)Motor.LeerEscalar(Registro,new DateTime(1900,1,1));
            return Fecha;
        }

        /// <summary>
        /// Returns the frequency's FechaFin as text rather than DateTime, so ObtenerFechaIniLiq
        /// parses it itself. The fallback is "".
        /// </summary>
        public string FechaFinFrecuencia_TCL(decimal CodFreceuncia)
        {
            string Registro = "";
            Registro = " Select FechaFin from frecuencia_TCL where CodFrecuencia="+CodFreceuncia.ToString();
            string Fecha = Motor.LeerEscalar(Registro,"").ToString();
            return Fecha;
        }

        /// <summary>
        /// Builds only a filter fragment. CommandText starts empty and each non-empty argument
        /// appends its own " AND ..." clause, so the text always begins with AND when any filter is
        /// present. Example: only CodEmpleado and codUsuario produce " AND CODEMPLEADO =
        /// &lt;number&gt; AND USUARIO = &lt;text&gt;". Date arguments are normalised through
        /// ParseFecha and ToShortDateString before Motor.Sql.Fecha.
        /// </summary>
        public IDbCommand CargarConfirmacion(object CodEmpleado, object FechaIni, object CodEsquema,
            string codUsuario, string FechaIniLiq, string codVinculacionNovedad)
        {
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                if (CodEmpleado.ToString() != "")
                    cmd.CommandText = cmd.CommandText + " AND CODEMPLEADO = " + Motor.Sql.Numero(Convert.ToDecimal(CodEmpleado));

                if (FechaIni.ToString() != "")
                    cmd.CommandText = cmd.CommandText + " AND FECHAINI =" + Motor.Sql.Fecha(Fecha.ParseFecha(FechaIni.ToString()).ToShortDateString());
                if (CodEsquema.ToString() != "")
                    cmd.CommandText = cmd.CommandText + " and CODESQUEMA =" + Motor.Sql.Numero(Convert.ToDecimal(CodEsquema));
                if (!String.IsNullOrEmpty(codUsuario))
                    cmd.CommandText = cmd.CommandText + " AND USUARIO = " + Motor.Sql.Cadena(codUsuario);
                if (!String.IsNullOrEmpty(FechaIniLiq))
                    cmd.CommandText = cmd.CommandText + " AND FECHAINILIQ = " + Motor.Sql.Fecha(Fecha.ParseFecha(FechaIniLiq.ToString()).ToShortDateString());
                if (!String.IsNullOrEmpty(codVinculacionNovedad))
                    cmd.CommandText = cmd.CommandText + " AND CODVINCULACIONNOVEDAD =" + Motor.Sql.Numero(Convert.ToDecimal(codVinculacionNovedad));
                return cmd;
            }
        }

        /// <summary>
        /// Parameterized read of FechaIngresoEmpresa. The result or the fixed early fallback date
        /// goes through ToString and DateTime.Parse. Only the command is disposed; cnBD is not
        /// disposed here.
        /// </summary>
        public DateTime FechaIngresoEmpresa(decimal NumVinculacion)
        {
            IDbCommand cmd;
            DateTime Fecha, defecto = new DateTime(1900, 1, 1);
            cmd = Motor.CrearCommand(cnBD);
            cmd.CommandText = "Select FechaIngresoEmpresa From Vinculacion_TPP Where NumVinculacion=" + Motor.CrearParam(cmd, "NumVinculacion");
            Motor.ValorParam(cmd, "NumVinculacion", NumVinculacion);
            Fecha = DateTime.Parse(Motor.LeerEscalar(cmd, defecto).ToString());
            cmd.Dispose();
            cmd = null;
            return Fecha;
        }

        /// <summary>
        /// Returns RetiroFecha only for rows with RetiroConfirmado = 'S'; otherwise callers get the
        /// fixed early fallback date.
        /// </summary>
        public DateTime ObtenerFechaRetiro(decimal NumVinculacion)
        {
            IDbCommand cmd;
            DateTime Fecha, defecto = new DateTime(1900, 1, 1);
            cmd = Motor.CrearCommand(cnBD);
            cmd.CommandText = "Select RetiroFecha From Vinculacion_TPP Where NumVinculacion=" + Motor.CrearParam(cmd, "NumVinculacion") + " and RetiroConfirmado='S'";
            Motor.ValorParam(cmd, "NumVinculacion", NumVinculacion);
            Fecha = DateTime.Parse(Motor.LeerEscalar(cmd, defecto).ToString());
            cmd.Dispose();
            cmd = null;
            return Fecha;
        }

        /// <summary>
        /// Same pattern as ObtenerFechaRetiro but reads RetiroFechaLiq, again only for rows with
        /// RetiroConfirmado = 'S'.
        /// </summary>
        public DateTime ObtenerFechaRetiroLiqConfirmado(decimal NumVinculacion)
        {
            IDbCommand cmd;
            DateTime Fecha, defecto = new DateTime(1900, 1, 1);
            cmd = Motor.CrearCommand(cnBD);
            cmd.CommandText = "Select RetiroFechaLiq From Vinculacion_TPP Where NumVinculacion=" + Motor.CrearParam(cmd, "NumVinculacion") + " and RetiroConfirmado='S'";
            Motor.ValorParam(cmd, "NumVinculacion", NumVinculacion);
            Fecha = DateTime.Parse(Motor.LeerEscalar(cmd, defecto).ToString());
            cmd.Dispose();
            cmd = null;
            return Fecha;
        }

    }
}
