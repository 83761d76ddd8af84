/*
 * Evaluates formula strings in two steps. InfixToPostfix turns infix text into a postfix string in
 * which every token ends with a space and carries a prefix: '~' for a symbol, '@' for a function,
 * '^' for a quoted string and ':' for unary minus. DoEvaluate then runs that postfix string on a
 * stack of boxed decimals, dates and strings. Before evaluation, callers load symbol values with
 * AgregarSimbolo or establecerDatosBeneficio, and add single-row lookup tables with
 * AgregarInfoTabla. The benefit overloads also set the cut-off date, link number and sequence that
 * TieneBeneficio passes to EvalBeneficioBD.
 */
using System;
using System.Collections;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System.Globalization;

namespace EVROLIN.HG.Proceso
{
	/// <summary>
	/// One instance holds all the symbols, tables and benefit data, so values set by one call stay
	/// in place for every later evaluation until they are overwritten.
	/// </summary>
	public class MiniEvalPrc
	{
		public ArrayList Funciones;//Coleccion de las funciones soportadas
		/// <summary>
		/// Holds the token DoEvaluate is working on. DoEvaluate clears it to an empty string when
		/// it finishes.
		/// </summary>
		private string sToken;
		/// <summary>
		/// Error text set by InfixToPostfix when a conversion stops early. Nothing resets it
		/// between conversions.
		/// </summary>
		public string m_sErrMsg;
		private Hashtable CacheFunciones;
		private Hashtable Simbolos;//Simbolo y Valor
		private DataSet dsTablas;
		private DateTime fechaCorte;
		private decimal NumVinculacion;
		private decimal dSecBeneficioDisfrute;

		/// <summary>
		/// Token prefixes written by InfixToPostfix and read by DoEvaluate. Both methods must use
		/// the same characters.
		/// </summary>
		private const char PREFIJO_SYMBOL = '~';
		private const char PREFIJO_FUNCION = '@';
		private const char PREFIJO_CADENA = '^';
		private const char UNARY_NEG = ':';
		private const string UNARY_NEG_STR = ":";

		enum EnumState
		{
			NONE,       // nothing yet
			OPERAND,    // operand encountered
			OPERATOR,   // operator encountered
			UNARYOP,    // unary op encountered
			FUNCTION    // function encountered
		}
		/// <summary>
		/// Grammar state used by InfixToPostfix to decide whether an operand or an operator may
		/// come next. Each conversion resets it to NONE.
		/// </summary>
		private EnumState nCurrState;
		/// <summary>
		/// Only tieneBeneficio uses this, passing it to EvalBeneficioBD. The parameterless
		/// constructor leaves it null.
		/// </summary>
		private Motor Motor;

		public MiniEvalPrc()
		{
			Inicializar();
		}
		public MiniEvalPrc(Motor MotorParam)
		{
			Inicializar();
			Motor = MotorParam;
		}
		
		private void Inicializar()
		{
			CacheFunciones = new Hashtable(30);
			Simbolos = new Hashtable(100); //Colección de simbolos y valores
			Funciones = new ArrayList(30);
			dsTablas = new DataSet();
			//Agregamos la colección de funciones soportadas
			Funciones.Add("Min(<valor1>,<valor2>)");
			Funciones.Add("Max(,)");
			Funciones.Add("Si(,,)");
			Funciones.Add("DifDias30(,)");
			Funciones.Add("DifDias(,)");
			Funciones.Add("Redondeo(,,)");
			Funciones.Add("Year()");
			Funciones.Add("Mes()");
			Funciones.Add("Dia()");
			Funciones.Add("AdicionFecha(,,)");
			Funciones.Add("SumaDias30(,)");
			Funciones.Add("Info(,)");
			Funciones.Add("TieneBeneficio()");
			Funciones.Add("ValorBeneficio()");
		}
		//Agregar tabla de datos
		public void AgregarInfoTabla(string Nombre, DataTable Tabla)
		{
			// Exactly one row is required because the Info function always reads Rows[0] of the
			// named table.
			if(Tabla.Rows.Count != 1) throw new ApplicationException("Tabla a agregar debe contener un registro");
			// Renames the caller's table object itself, because Info looks tables up by this name.
			// Adding a second table with the same name makes DataSet.Tables.Add throw.
			Tabla.TableName = Nombre;
			dsTablas.Tables.Add(Tabla);
		}
		//Inicializa los datos para el calculo de un Beneficio
		public void establecerDatosBeneficio(DateTime fecha, decimal numVinculacion, string sCodBeneficio)
		{
			fechaCorte = fecha;
			NumVinculacion = numVinculacion;
			//Colocar el secBeneficioDisfrute en cero, para que solo tenga en cuenta las cuotas de pago de ese beneficio
			dSecBeneficioDisfrute = 0;
			//Parametrizar la informacion
			TablaAgregar(Simbolos, "FECHAOCURRENCIA", fechaCorte);
			TablaAgregar(Simbolos, "CODBENEFICIO", sCodBeneficio);
			TablaAgregar(Simbolos, "VALORDISFRUTE", 0);
			TablaAgregar(Simbolos, "NUMEROCUOTAS", 0);
			TablaAgregar(Simbolos, "VALORTOTAL", 0);
		}
		//Inicializa los datos para el calculo de un Beneficio en base a un beneficio existente mayor a 1 
		public void establecerDatosBeneficio(DateTime fecha, decimal numVinculacion, string sCodBeneficio, decimal valorBeneficio, decimal numeroCuotas, decimal valorTotal, decimal secBeneficio)
		{
			// Unlike the shorter overload, this one keeps the given benefit sequence, so the
			// lookup is tied to that existing benefit instead of 0.
			fechaCorte = fecha;
			NumVinculacion = numVinculacion;
			dSecBeneficioDisfrute = secBeneficio;
			//Parametrizar la informacion compuesta por el bfiene original
			TablaAgregar(Simbolos, "FECHAOCURRENCIA", fechaCorte);
			TablaAgregar(Simbolos, "CODBENEFICIO", sCodBeneficio);
			TablaAgregar(Simbolos, "VALORDISFRUTE", valorBeneficio);
			TablaAgregar(Simbolos, "NUMEROCUOTAS", numeroCuotas);
			TablaAgregar(Simbolos, "VALORTOTAL", valorTotal);
		}

		//Inicializa los datos para el calculo de un Beneficio en base a un beneficio existente mayor o igual a 1 
		public void establecerDatosBeneficio(DateTime fecha, decimal numVinculacion,string sCodBeneficio, decimal valorBeneficio, decimal numeroCuotas, decimal valorTotal)
		{
			// Leaves dSecBeneficioDisfrute at whatever an earlier call set. Callers must set it
			// beforehand with one of the other overloads if it matters.
			fechaCorte = fecha;
			NumVinculacion = numVinculacion;
			//Parametrizar la informacion compuesta por el bfiene original
			TablaAgregar(Simbolos, "FECHAOCURRENCIA", fechaCorte);
			TablaAgregar(Simbolos, "CODBENEFICIO", sCodBeneficio);
			TablaAgregar(Simbolos, "VALORDISFRUTE", valorBeneficio);
			TablaAgregar(Simbolos, "NUMEROCUOTAS", numeroCuotas);
			TablaAgregar(Simbolos, "VALORTOTAL", valorTotal);
		}

		//Lógica que identifica si un tabajador tiene o no un Beneficio
		public string tieneBeneficio(string CodBeneficio)
		{
			// The result is pushed as a string by DoEvaluate's TieneBeneficio, so formulas compare
			// it with = or <>, which compare text.
			using(EvalBeneficioBD evalBeneficioBD = new EvalBeneficioBD(Motor))
			{
				return evalBeneficioBD.DisfruteBeneficioFecha(NumVinculacion, CodBeneficio, fechaCorte, dSecBeneficioDisfrute);
			}
		}


		// Function return number of params
		private int iNumParam(string Funcion)
		{
			// Gives the argument count of each function name, ignoring case. InfixToPostfix pushes
			// one ',' marker for each argument after the first. -1 means the name is rejected as
			// unsupported.
			switch (Funcion.ToLower())
			{
				case "si" :
					return 3;
				case "min" :
				case "max" :
					return 2;
				case "difdias30" : 
				case "difdias" : 
					return 2;
				case "redondeo" :
					return 3;
				case "year" :
				case "mes" :
				case "dia" :
					return 1;
				case "adicionfecha" :
				case "diffecha" : 
					return 3;
				case "sumadias30" :
					return 2;
				case "info" :
					return 2;
				case "tienebeneficio" :
					return 1;
				default:
					return -1;
			}
		}
		// Return if valid symbol char
		private bool IsSymbolChar(char c)
		{
			// Characters allowed after the first letter of a name: ASCII letters, digits, '_', '.'
			// and 'Ñ'. A name must still start with an ASCII letter.
			if((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || ("Ñ0123456789_.".IndexOf (c)>= 0)) 
				return true;
			else
				return false;
		}
		// Return precedence op
		private int GetPrecedence(string ch)
		{
			// Higher numbers bind tighter. Unary minus (35) is output before any binary operator.
			// '(' (5), ',' markers (10) and function tokens (0) sit below every operator, so
			// popping by precedence stops at them and never crosses an open call or group.
			if(ch == UNARY_NEG_STR)
				return 35;
			else if(ch == "*" || ch == "/" || ch == "^")
				return 30;
			else if(ch == "+" || ch == "-")
				return 25;
			else if(ch == "<" || ch == ">" || ch == "<=" || ch == ">=" || ch == "<>" || ch == "=")
				return 20;
			else if(ch == "&" || ch == "|")
				return 15;
			else if(ch == ",")
				return 10;
			else if(ch == "(")
				return 5;
			else 
				return 0;
		}

		/// <summary>
		/// Replaces any earlier value under the key instead of throwing on a duplicate key as
		/// Hashtable.Add would.
		/// </summary>
		private void TablaAgregar(Hashtable Tabla, string Clave, object Valor)
		{
			if(Tabla.Contains(Clave))
				Tabla.Remove(Clave); // Remove previous one
			Tabla.Add(Clave, Valor);
		}
		public void AgregarSimbolo(string Simbolo, object Valor)
		{
			// Keys are stored upper-case. DoEvaluate upper-cases each symbol token before looking
			// it up, so symbol names match regardless of case.
			TablaAgregar(Simbolos, Simbolo.ToUpper(), Valor);
		}
		public bool InfringeCondicion(string Expresion)
		{
			// Expects postfix text from InfixToPostfix. A result of 0 counts as false and is
			// reported as infringed. Any non-zero result, negative included, means the condition
			// holds.
			decimal dValor = 0;
			//Evalua la expresion y devuelve el valor resultante
			dValor = DoEvaluate(Expresion);
			//Verifica si el resutlado de la evaluacion corresponde a un valor falso
			if(dValor == 0)
				return true;
			else
				return false;
		}
		// Evaluador
		public decimal DoEvaluate(string sExpression)
		{
			int iPosIni, iPosFin;
			// Operands are popped in reverse order, so for each binary operator the first Pop is
			// the right operand and the second is the left.
			Stack s = new Stack(30);

			int year;
			int month;
			int day;
			decimal result = 0;
			decimal n,m;
			long numerador,denominador,residuo;
			string intervalo;
			DateTime fecha_ini,fecha_fin;
			object OP1,OP2;

			iPosIni = 0;
			// Tokens are cut at each space, so every token must be followed by one. InfixToPostfix
			// writes one after every token, and any text after the last space is ignored.
			iPosFin = sExpression.IndexOf(' ');
			while(iPosFin >= 0)
			{
				sToken = sExpression.Substring(iPosIni, iPosFin - iPosIni).ToUpper();
				// A token starting with a digit or '.' is a number, parsed with the invariant
				// culture so '.' is always the decimal point.
				if("0123456789.".IndexOf(sToken[0]) >= 0)
					s.Push(decimal.Parse(sToken.ToString(), NumberFormatInfo.InvariantInfo));
				else if(sToken[0] == PREFIJO_CADENA && sToken.Length > 1)
					s.Push(sToken.Substring(1).ToUpper());
				else if(sToken[0] == PREFIJO_SYMBOL)
				{
					// The lookup key keeps the rest of the token as written. The token was already
					// upper-cased above, which matches the keys AgregarSimbolo stores.
					sToken = sToken.Substring(1).Trim();
					bool found = false;
					//Busqueda del Simbolo en la lista
					if(!found)
						if(Simbolos.ContainsKey(sToken))
						{
							s.Push(Simbolos[sToken]);
							found = true;
						}
					//Sino se encontro, error
					if(!found) 
						throw new ApplicationException("simbolo no existe : " + sToken);
				}
				else if(sToken[0] == PREFIJO_FUNCION)
				{
					sToken = sToken.Substring(1).ToLower();
					switch(sToken)
					{
						// Si(cond, a, b): the top of the stack is b, then a, then cond. A
						// condition of 0 yields b and any other value yields a. Either branch may
						// be any type.
						case "si" :
							OP1 = s.Pop();
							OP2 = s.Pop();
							n = (decimal)s.Pop();
							if(n == 0) //Falso
								s.Push(OP1);
							else
								s.Push(OP2);
							break;

						case "min" :
							n = (decimal)s.Pop();
							m = (decimal)s.Pop();
							s.Push(n<m ? n : m);
							break;

						case "max" :
							n = (decimal)s.Pop();
							m = (decimal)s.Pop();
							s.Push(n>m ? n : m);
							break;

						case "cerosineg":
							n = (decimal)s.Pop();
							s.Push(n<0 ? 0 : n);
							break;

						case "difdias30":
							// DifDias30(start, end): the end date is on top of the stack, so it is
							// popped first. Fecha.DiferenciaDias does the counting.
							fecha_fin = (DateTime)s.Pop();
							fecha_ini = (DateTime)s.Pop();
							s.Push((decimal)Fecha.DiferenciaDias(fecha_ini,fecha_fin));
							break;

						case "difdias":
							// In the subtraction the left Pop runs first and takes the second
							// argument, so the result is whole days from the first date to the
							// second. The sign is then added once more to make the count
							// inclusive: 1 Jan to 11 Jan gives 10, then 11; reversed gives -11;
							// equal dates stay 0.
							int iTicksDif = (new TimeSpan(((DateTime)s.Pop()).Ticks - ((DateTime)s.Pop()).Ticks)).Days;
							iTicksDif = iTicksDif + Math.Sign(iTicksDif);
							s.Push((decimal)iTicksDif);
							break;

						case "redondeo" :
							// Redondeo(value, places, mode) pops in reverse: mode, then places
							// truncated to int, then value. They are passed to Util.Redondeo in
							// that order.
							n = (decimal)s.Pop();
							year = (int)((decimal)s.Pop());
							m = (decimal)s.Pop();
							s.Push(Util.Redondeo(m, year, n));
							break;
						case "year" :
							year = ((DateTime)s.Pop()).Year;
							s.Push((decimal)year);
							break;
						case "mes" :
							month = ((DateTime)s.Pop()).Month;
							s.Push((decimal)month);
							break;
						case "dia" :
							day = ((DateTime)s.Pop()).Day;
							s.Push((decimal)day);
							break;
						case "adicionfecha" :
							// AdicionFecha(interval, amount, date): the date is popped first. The
							// amount is truncated to int. Quoted interval text is upper-case, so
							// "y", "m" and "d" in a formula also match.
							fecha_ini = ((DateTime)s.Pop());
							m = (int)((decimal)s.Pop());
							intervalo = (string)s.Pop();
							switch(intervalo)
							{
								case "Y":
									fecha_ini = fecha_ini.AddYears((int)m);
									break;
								case "M":
									fecha_ini = fecha_ini.AddMonths((int)m);
									break;
								case "D":
									fecha_ini = fecha_ini.AddDays((int)m);
									break;
								default:
									throw new ApplicationException("Error en funcion AdicionFecha. Intervalo debe ser: Y M D");
							}
							s.Push(fecha_ini);
							break;
						case "diffecha" :
							// DifFecha("D", start, end) gives the whole days from start to end,
							// with any partial day dropped. The result reuses the year variable.
							fecha_fin = ((DateTime)s.Pop());
							fecha_ini = ((DateTime)s.Pop());
							intervalo = (string)s.Pop();
							switch(intervalo)
							{
								case "D":
									year = (new TimeSpan(fecha_fin.Ticks - fecha_ini.Ticks)).Days;
									break;
								default:
									throw new ApplicationException("Error en funcion DiffFecha. Intervalo debe ser: d");
							}
							s.Push((decimal)year);
							break;

						case "sumadias30":
							// SumaDias30(date, days): the day count is on top of the stack and is
							// truncated to int before Fecha.SumaDias30 adds it.
							m = (int)((decimal)s.Pop());
							fecha_ini = ((DateTime)s.Pop());
							s.Push(Fecha.SumaDias30(fecha_ini, (int)m));
							break;

						case "fecha" :
							// Fecha(year, month, day) builds a DateTime. All three parts are
							// truncated to int, and an impossible date makes the DateTime
							// constructor throw.
							day = (int)((decimal)s.Pop());
							month = (int)((decimal)s.Pop());
							year = (int)((decimal)s.Pop());
							s.Push(new DateTime(year, month, day));
							break;
						case "alerta" :
							// Alerta(a, b, message) throws with the message only when both a and b
							// are non-zero. Otherwise it pushes 0 so the surrounding expression
							// can continue.
							intervalo = (string)s.Pop();
							n = (decimal)s.Pop();
							m = (decimal)s.Pop();
							if(m != 0 && n != 0) throw new ApplicationException("Alerta: " + intervalo);
							s.Push(decimal.Zero);
							break;
						case "residuo" :
							// Residuo(num, den) truncates both to long. Math.DivRem gives a
							// remainder with the numerator's sign, e.g. -7 and 3 give -1. A zero
							// denominator makes DivRem throw.
							denominador = (long)((decimal)s.Pop());
							numerador = (long)((decimal)s.Pop());
							Math.DivRem((long)numerador, (long)denominador,out residuo);
							s.Push((decimal)residuo);
							break;
						case "info" :
							// Info(table, column): the column name is popped first. The cell value
							// goes on the stack with its stored type, so it must suit whatever
							// operator uses it next.
							intervalo = (string)s.Pop();
							string sTableName = (string)s.Pop();
							if(!dsTablas.Tables.Contains(sTableName))
								throw new ApplicationException(String.Format("Error en funcion info. Tabla {0} NO existe", sTableName));
							if(!dsTablas.Tables[sTableName].Columns.Contains(intervalo))
								throw new ApplicationException(String.Format("Error en funcion info. En Tabla {0} Columna {1} NO existe", sTableName, intervalo));
							s.Push(dsTablas.Tables[sTableName].Rows[0][intervalo]);
							break;

						case "tienebeneficio":
							// The benefit code comes from a quoted literal, so it arrives
							// upper-case.
							intervalo = (string)s.Pop();
							//Verificacion para evitar devolver un TRUE si no se ha asignado una fecha
							if(Validar.EsFechaBlanco(fechaCorte.ToString()))
								throw new ApplicationException(String.Format("Error en funcion tienebeneficio. No se ha asignado una fecha de Corte Válida.")); 
								
							s.Push(tieneBeneficio(intervalo));
							break;

						default:
							throw new ApplicationException("Funcion no soportada : " + sToken);
					}
				}
				else
				{
					switch (sToken)
					{
						case "+" :
							// Addition and multiplication do not depend on operand order, so both
							// Pops can appear inline.
							s.Push((decimal)s.Pop() + (decimal)s.Pop());
							break;

						case "-" :
							// The right operand n comes off first, so "8 3 -" computes 8 - 3 = 5.
							n = (decimal)s.Pop();
							m = (decimal)s.Pop();
							s.Push(m - n);
							break;

						case "*" :
							s.Push((decimal)s.Pop() * (decimal)s.Pop());
							break;

						case "/" :
							n = (decimal)s.Pop();
							m = (decimal)s.Pop();
							// Explicit check so a zero divisor raises this message rather than the
							// runtime's DivideByZeroException.
							if(n == 0)
								throw new ApplicationException("Division por cero");
							s.Push(m / n);
							break;

						case "^" :
							n = (decimal)s.Pop();
							m = (decimal)s.Pop();
							s.Push((decimal)((long)m ^ (long)n));
							break;

						case ":" :
							// ':' is the unary-minus token that InfixToPostfix writes for a
							// leading or post-operator '-'. It negates the single value on top.
							s.Push(-(decimal)s.Pop());
							break;
						case "<" :
							OP1 = s.Pop();
							OP2 = s.Pop();
							// Only the right operand's runtime type is checked. If it is a
							// DateTime both sides are compared as dates; otherwise both are cast
							// to decimal. The result is 1 or 0.
							switch(OP1.GetType().ToString()){
								case "System.DateTime":
									fecha_fin = (DateTime)OP1;
									fecha_ini = (DateTime)OP2;
									s.Push((decimal)(fecha_ini < fecha_fin ? 1 : 0));
									break;
								default:
									n = (decimal)OP1;
									m = (decimal)OP2;
									s.Push((decimal)(m < n ? 1 : 0));
									break;
							}
							break;

						case ">" :
							OP1 = s.Pop();
							OP2 = s.Pop();
							switch(OP1.GetType().ToString()){
								case "System.DateTime":
									fecha_fin = (DateTime)OP1;
									fecha_ini = (DateTime)OP2;
									s.Push((decimal)(fecha_ini > fecha_fin ? 1 : 0));
									break;
								default:
									n = (decimal)OP1;
									m = (decimal)OP2;
									s.Push((decimal)(m > n ? 1 : 0));
									break;
							}
							break;

						case "<=" :
							OP1 = s.Pop();
							OP2 = s.Pop();
							switch(OP1.GetType().ToString()){
								case "System.DateTime":
									fecha_fin = (DateTime)OP1;
									fecha_ini = (DateTime)OP2;
									s.Push((decimal)(fecha_ini <= fecha_fin ? 1 : 0));
									break;
								default:
									n = (decimal)OP1;
									m = (decimal)OP2;
									s.Push((decimal)(m <= n ? 1 : 0));
									break;
							}
							break;

						case ">=" :
							OP1 = s.Pop();
							OP2 = s.Pop();
							switch(OP1.GetType().ToString()){
								case "System.DateTime":
									fecha_fin = (DateTime)OP1;
									fecha_ini = (DateTime)OP2;
									s.Push((decimal)(fecha_ini >= fecha_fin ? 1 : 0));
									break;
								default:
									n = (decimal)OP1;
									m = (decimal)OP2;
									s.Push((decimal)(m >= n ? 1 : 0));
									break;
							}
							break;

						case "<>" :
							// Equality and inequality compare the values' ToString text, so
							// strings, dates and numbers can all be compared. Two values match
							// only when their text forms are identical.
							string s1 = s.Pop().ToString();
							string s2 = s.Pop().ToString();
							s.Push((decimal)(s1 != s2 ? 1 : 0));
							break;

						case "=" :
							s1 = s.Pop().ToString();
							s2 = s.Pop().ToString();
							s.Push((decimal)(s1 == s2 ? 1 : 0));
							break;

						case "&" :
							// Logical and/or treat any non-zero decimal as true and push 1 or 0.
							// Both operands are always evaluated, since each was already computed
							// before this token.
							n = (decimal)s.Pop();
							m = (decimal)s.Pop();
							s.Push((decimal)(m != 0 && n != 0 ? 1 : 0));
							break;
						case "|" :
							n = (decimal)s.Pop();
							m = (decimal)s.Pop();
							s.Push((decimal)(m != 0 || n != 0 ? 1 : 0));
							break;
						default :
							throw new ApplicationException ("Token incorrecto evaluando " + sToken);
					}
				}
				// Moves past the space that ended this token to find the next one.
				iPosIni = iPosFin + 1;
				iPosFin = sExpression.IndexOf(' ', iPosIni);
			}
			sToken = "";
			// Only the top of the stack becomes the result. An empty expression returns 0.
			if(s.Count > 0)
				result = Util.Redondeo((decimal)s.Pop(),3,1);
			// The rounded result is rejected if it exceeds 100,000,000. No lower bound is checked.
			if(result > 100000000)
				throw new ApplicationException("Valor muy grande");
			return result;
		}
		/// <summary>
		/// Shunting-yard conversion. It appends postfix tokens to sBuffer, which the caller should
		/// pass in empty. It returns 0 after a full conversion. On error it sets m_sErrMsg and
		/// returns the index where scanning stopped.
		/// </summary>
		public int InfixToPostfix(string sExpression, ref string sBuffer)
		{
			int     iPosIni,iParams;
			string  symbol;
			char    c;
			int     iParanCount;
			Stack s = new Stack(30);

			// iParanCount counts open groups and open function calls together. Both are closed by
			// ')'.
			nCurrState = EnumState.NONE;
			iParanCount = 0;
			iPosIni = 0;
			while(iPosIni < sExpression.Length)
			{
				c = sExpression[iPosIni];
				if(c == '(')
				{
					if(nCurrState == EnumState.OPERAND)
					{
						m_sErrMsg = "Se espera operador";
						goto exitpoint;
					}
					else if(nCurrState == EnumState.UNARYOP)
						nCurrState = EnumState.OPERATOR;
					s.Push(c.ToString());
					iParanCount++;
				}
				else if(c == ')')
				{
					if(nCurrState != EnumState.OPERAND)
					{
						m_sErrMsg = "Se espera operando";
						goto exitpoint;
					}
						
					if(iParanCount == 0)
					{
						m_sErrMsg = "Paréntesis derecho sin correspondiente izquierdo";
						goto exitpoint;
					}
						
					// Outputs operators until the matching '(' or function token. Meeting a ','
					// marker first means the call got fewer arguments than iNumParam requires. A
					// '(' is discarded, while a function token is output after its arguments.
					symbol = (string)s.Pop();
					while(symbol != "(" && symbol[0] != PREFIJO_FUNCION)
					{
						if(symbol == ",")
						{
							m_sErrMsg = "Faltan parámetros ";
							goto exitpoint;
						}
						else
						{
							sBuffer = sBuffer + symbol + " ";
							symbol = (string)s.Pop();
						}
					}
					// Example: Max(a,b) pushes "@max" and one ','. The comma pops that marker, and
					// ')' then outputs "~A ~B @max ".
					if(symbol[0] == PREFIJO_FUNCION)
						sBuffer = sBuffer + symbol + " ";
					iParanCount--;
				}
				else if(c == '"' )
				{
					if(nCurrState == EnumState.OPERAND)
					{
						m_sErrMsg = "Se espera operador";
						goto exitpoint;
					}
					// The literal becomes one '^' token. Spaces and the three prefix characters
					// are dropped from it because spaces split tokens and the prefixes would
					// change the token's meaning. The closing quote is skipped by the loop's final
					// increment.
					symbol = (PREFIJO_CADENA).ToString();
					iPosIni++;
					if(iPosIni >= sExpression.Length)
					{
						m_sErrMsg = "Se espera \"";
						goto exitpoint;
					}
					c = sExpression[iPosIni];
					while(c!='"') // Hasta que le de el delimitador
					{
						if(
							c!=PREFIJO_SYMBOL 
							&& c!=PREFIJO_FUNCION 
							&& c!=PREFIJO_CADENA 
							&& c!=' ')
							symbol+=c;
						iPosIni++;
						if(iPosIni >= sExpression.Length)
						{
							m_sErrMsg = "Se espera \"";
							goto exitpoint;
						}
						c = sExpression[iPosIni];
					}				
					sBuffer=sBuffer+symbol+" ";
					nCurrState=EnumState.OPERAND;
				}
				else if(c == '<' || c == '>' || c == '=' || c== '&' || c=='|')
				{
					if(nCurrState != EnumState.OPERAND)
					{
						m_sErrMsg = "Se espera operando";
						goto exitpoint;
					}
					symbol = c.ToString();
					//Evaluar los operadores de Rango
					if(iPosIni+1 < sExpression.Length)
					{ //Verificar si existe el siguiente caracter
						c = sExpression[iPosIni+1];
						if(
							   (symbol[0] == '<' && (c == '>' || c == '='))
							|| (symbol[0] == '>' && c == '=')
						)
						{
							symbol = symbol + c.ToString();
							iPosIni++;
						}
					}
					//Realiza el trabajo para ordenar los operandos de acuerdo a su precedencia
					while(s.Count > 0)
					{
						string op = (string)s.Peek();
						if(GetPrecedence(op) < GetPrecedence(symbol))
							break;
						sBuffer = sBuffer + s.Pop() + " ";
					}
					s.Push(symbol);
					nCurrState = EnumState.OPERATOR;
				}
				else if(c == '+' || c == '-' || c == '*' || c == '/' || c == '^')
				{
					if(nCurrState == EnumState.OPERAND)
					{
						while(s.Count > 0)
						{
							string op = (string)s.Peek();
							if(GetPrecedence(op) < GetPrecedence(c.ToString()))
								break;
							sBuffer = sBuffer + s.Pop() + " ";
						}
						s.Push(c.ToString());
						nCurrState = EnumState.OPERATOR;
					}
					else if(nCurrState == EnumState.UNARYOP)
					{
						m_sErrMsg = "Se espera operando";
						goto exitpoint;
					}
					else
					{
						// A '-' where an operand is expected becomes ':' (unary minus). A unary
						// '+' is just dropped. Two unary signs in a row are rejected by the branch
						// above.
						if(c == '-')
						{   // Change unary minus to special char.
							s.Push(UNARY_NEG.ToString());
							nCurrState = EnumState.UNARYOP;
						}
						else if(c == '+')
							nCurrState = EnumState.UNARYOP;
						else
						{
							m_sErrMsg = "Se espera operando";
							goto exitpoint;
						}
					}
				}
				else if(c >= '0' && c <= '9')
				{
					if(nCurrState == EnumState.OPERAND)
					{
						m_sErrMsg = "Se espera operador";
						goto exitpoint;
					}
						
					symbol = "";
					bool bytTienePuntoDecimal = false;
					// Collects digits and at most one '.'. Stepping back afterwards leaves the
					// index on the last digit, because the loop's final increment moves past it.
					while(c >= '0' && c <= '9' || c=='.')
					{
						if(c=='.')
						{
							if(bytTienePuntoDecimal)
							{
								m_sErrMsg = "Operando contiene múltiples puntos decimales";
								goto exitpoint;
							}
							bytTienePuntoDecimal = true;
						}
						symbol = symbol + c.ToString();
						iPosIni++;
						if(iPosIni >= sExpression.Length)
							break;
						c = sExpression[iPosIni];
					}
					iPosIni--;
					if(symbol == ".")
					{
						m_sErrMsg = "Operando inválido";
						goto exitpoint;
					}
					sBuffer = sBuffer + symbol + " ";
					nCurrState = EnumState.OPERAND;
				}
				else if(c <= ' ')
				{// Skip next spaces
					// Skips a whole run of whitespace and control characters, stopping on the last
					// one so the loop's final increment moves to the next real character.
					while(iPosIni < sExpression.Length - 1)
					{
						if(sExpression[iPosIni + 1] <= ' ')
							iPosIni++;
						else
							break;
					}
				}
				else if(c == ',')
				{
					if(nCurrState != EnumState.OPERAND)
					{
						m_sErrMsg = "Se espera operando";
						goto exitpoint;
					}
						
					if(s.Count == 0)
					{
						m_sErrMsg = "Caracter no valido";
						goto exitpoint;
					}
					// A comma closes the current argument. It outputs pending operators down to
					// the nearest ',' marker and removes that marker. Reaching a function token or
					// '(' first means more arguments than the function takes.
					symbol = (string)s.Pop();
					while(symbol != ",")
					{
						if(symbol[0] == PREFIJO_FUNCION || symbol[0] == '(')
						{
							m_sErrMsg = "Muchos Parametros funcion o falta funcion " + symbol.Substring(1);
							goto exitpoint;
						}
							
						sBuffer = sBuffer + symbol + " ";
						if(s.Count == 0)
						{
							m_sErrMsg = "Caracter no valido";
							goto exitpoint;
						}
						symbol = (string)s.Pop();
					}
					nCurrState = EnumState.OPERATOR;
				}
				else if((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z'))
				{
					if(nCurrState == EnumState.OPERAND)
					{
						m_sErrMsg = "Se espera operador";
						goto exitpoint;
					}
					symbol = c.ToString();
					iPosIni++;
					if(iPosIni < sExpression.Length)
					{
						c = sExpression[iPosIni];
						while(IsSymbolChar(c))
						{
							symbol = symbol + c.ToString();
							iPosIni++;
							if(iPosIni >= sExpression.Length)
								break;
							c = sExpression[iPosIni];
						}
					}
					// Spaces between a name and '(' are allowed, so "Max (a,b)" is still read as a
					// function call.
					while(c == ' ')
					{
						iPosIni++;
						if(iPosIni >= sExpression.Length)
							break;
						c = sExpression[iPosIni];
					}

					// Detect Function
					if(c == '(')
					{
						//Verificar la cantidad de Parametros de la Funcion
						iParams = iNumParam(symbol);
						if(iParams == -1)
						{
							m_sErrMsg = "Función " + symbol + " no soportada";
							goto exitpoint;
						}
						else
							symbol = PREFIJO_FUNCION + symbol;
						if(iParams == 0)
						{
							//Verificar si tiene parentesis de cierre
							iPosIni++;
							if(iPosIni < sExpression.Length)
							{
								c = sExpression[iPosIni];
								while(c <= ' ')
								{
									if(iPosIni >= sExpression.Length)
										break;
									iPosIni++;
									c = sExpression[iPosIni];
								}
							}
							if(c == ')')
							{
								//Colocar la funcion en el resultado
								sBuffer = sBuffer + symbol + " ";
								nCurrState = EnumState.OPERAND;
							}
							else
							{
								m_sErrMsg = "Se espera )";
								goto exitpoint;
							}
						}
						else //La funcion requiere parametros, se puede apilar
						{
							// The call's '(' is not pushed. The function token plus its ','
							// markers stand in for it, and ')' or ',' pop back to them.
							iParanCount++;
							s.Push(symbol);
							nCurrState = EnumState.OPERATOR;
							//Apilar un elemento , por cada parametro -1 que tenga la funcion
							for(int i=1;i<iParams;i++)
								s.Push(",");
						}
					}
					else
					{
						// A name not followed by '(' becomes a '~' symbol token. Stepping back
						// lets the character after the name, or after its trailing spaces, be read
						// on the next pass.
						sBuffer = sBuffer + PREFIJO_SYMBOL.ToString() + symbol + " ";
						nCurrState = EnumState.OPERAND;
						iPosIni--;
					}
				}
				else
				{
					m_sErrMsg = "Caracter no esperado";
					goto exitpoint;
				}
				iPosIni++;
			}
			// Ending after an operator or with open groups is an error. The method then returns
			// the index at the end of the expression.
			if(nCurrState == EnumState.OPERATOR || nCurrState == EnumState.UNARYOP)
				m_sErrMsg = "Se espera operando";
			else if(iParanCount > 0)
				m_sErrMsg = "Se espera )";
			else
			{
				// Outputs whatever operators are still stacked, with the highest on the stack
				// first.
				while(s.Count > 0)
					sBuffer = sBuffer + s.Pop() + " ";
				return 0;
			}
		exitpoint:
			return iPosIni;
		}
	}
}
