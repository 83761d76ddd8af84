using System;
using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.EO.BD;
using EVROLIN.HG.Comun;
using EvbeLio.AH.BD;

namespace EvbeLio.EO.Proceso
{
	public class EstablecimientoEducativoPrc:EVROLIN.HG.Proceso.BasePrc
	{
		private EVROLIN.HG.Comun.Validar Herramientas;
		
		/// <summary>
		/// Passes Motor to BasePrc; every method here builds its data object from that inherited
		/// Motor, so one instance shares one database engine across calls.
		/// </summary>
		public EstablecimientoEducativoPrc(EVROLIN.HG.BD.Motor MotorPrc):base(MotorPrc)
		{
		}
    
    	/// <summary>
    	/// Parameters are typed Object and passed on as-is, so callers may hand DBNull.Value or any
    	/// boxed value straight to the data layer's partial update.
    	/// </summary>
    	public void ActualizarSoloValoresValidos(String CodDependencia, Object Tipo, Object CodEstablecimientoPadre, Object Zona, Object NumeroIntegrantes, Object Direccion, Object Telefono, Object Estado, Object Calendario, Object Jornada, Object Resguardo, Object Etnia, Object ManejaDiscapacitados, Object DificilAcceso, Object FechaIni, Object FechaFin, Object Categoria)
    	{
    		using(EvbeLio.EO.BD.EstablecimientoEducativoBD oDatos = new EvbeLio.EO.BD.EstablecimientoEducativoBD(Motor))
    		{
    			oDatos.ActualizarSoloValoresValidos(CodDependencia, Tipo, CodEstablecimientoPadre, Zona, NumeroIntegrantes, Direccion, Telefono, Estado, Calendario, Jornada, Resguardo, Etnia, ManejaDiscapacitados, DificilAcceso, FechaIni, FechaFin, Categoria);
    		}
    	}
		
		/// <summary>
		/// Adds a group value for the dependency over the given date range; no range or value check
		/// is done here.
		/// </summary>
		public void InsertarValorGrupo(String CodDependencia, DateTime FechaInicio, DateTime FechaFin, String Valor)
		{
			using(EvbeLio.EO.BD.EstablecimientoEducativoBD oDatos = new EvbeLio.EO.BD.EstablecimientoEducativoBD(Motor))
			{
				oDatos.InsertarValorGrupo(CodDependencia, FechaInicio, FechaFin, Valor);
			}
		}
		
		/// <summary>
		/// Removes the group value of the dependency; the data layer decides how many rows that
		/// affects.
		/// </summary>
		public void EliminarValorGrupo(String CodDependencia)
		{
			using(EvbeLio.EO.BD.EstablecimientoEducativoBD oDatos = new EvbeLio.EO.BD.EstablecimientoEducativoBD(Motor))
			{
				oDatos.EliminarValorGrupo(CodDependencia);
			}
		}
		
		/// <summary>
		/// Dates are Object so a caller can pass DBNull.Value for a date it does not want changed,
		/// leaving the data layer to apply only the rest.
		/// </summary>
		public void ModificarValorGrupoSoloValoresValidos(String CodDependencia, Object FechaInicio, Object FechaFin, String Valor)
		{
			using(EvbeLio.EO.BD.EstablecimientoEducativoBD oDatos = new EvbeLio.EO.BD.EstablecimientoEducativoBD(Motor))
			{
				oDatos.ModificarValorGrupoSoloValoresValidos(CodDependencia, FechaInicio, FechaFin, Valor);
			}
		}
		
		/// <summary>
		/// Passes Categoria along with the range; the data layer uses these to change the group
		/// value's end date.
		/// </summary>
		public void ModificarValorGrupoFechaFin(String CodDependencia, DateTime FechaInicio, DateTime FechaFin,String Categoria)
		{
			using(EvbeLio.EO.BD.EstablecimientoEducativoBD oDatos = new EvbeLio.EO.BD.EstablecimientoEducativoBD(Motor))
			{
				oDatos.ModificarValorGrupoFechaFin(CodDependencia, FechaInicio, FechaFin, Categoria);
			}
		}
		
		/// <summary>
		/// Rules for the form without dates. They run in order: required fields, the Estado code,
		/// two database lookups, the phone and member checks, the allowed letter codes, then
		/// Jornada. The first failure throws, so later rules, including database queries, never run
		/// for that call.
		/// </summary>
		public void ValidaFormulario(String CodDependencia,String Tipo,String CodEstablecimientoPadre,String Zona,Decimal NumeroIntegrantes,String Direccion,String Telefono,String Estado,String Calendario,Decimal Jornada,String Resguardo,String Etnia,String ManejaDiscapacitados,String DificilAcceso)
		{
			/*REGLAS DE VALIDACIÓN*/
			
			if(CodDependencia == "")
    			throw new System.ApplicationException("Debe digitar un código de dependencia");
    		
			if(Zona=="")
    			throw new System.ApplicationException("Debe seleccionar una zona");
    		
    		if(Estado=="")
    			throw new System.ApplicationException("Debe seleccionar un estado");
    		
    		if(Tipo=="")
    			throw new System.ApplicationException("Debe seleccionar un tipo de dependencia");
    		
    		if(Jornada.ToString()=="")
    			throw new System.ApplicationException("Debe seleccionar una Jornada");
    		
    		// A Tipo of "S" is the only case where a parent establishment code is required.
    		if(Tipo == "S" && CodEstablecimientoPadre == "")
    			throw new System.ApplicationException("Debe digitar un código de establecimiento padre");
    		
    		if(DificilAcceso == "")
    			throw new System.ApplicationException("Debe seleccionar si es difícil acceso o no");
    		    		
    		// Only "A" and "I" are accepted for Estado, so this runs before any database lookup.
    		if(Estado != "A" && Estado != "I")
    			throw new System.ApplicationException("El estado ingresado no es válido");
    		
    		// An empty string from either lookup means rejection. The parent check runs only when
    		// both codes are present; for example, Tipo "I" with no parent skips it.
    		using(EvbeLio.EO.BD.EstablecimientoEducativoBD oDatos = new EvbeLio.EO.BD.EstablecimientoEducativoBD(Motor))
			{
    			if(CodEstablecimientoPadre != "" &&  CodDependencia != "")
					if(oDatos.ValidaEstablecimiento(CodEstablecimientoPadre, CodDependencia)=="")
						throw new System.ApplicationException("Debe digitar un código de establecimiento válido");
    			
    			if(CodDependencia != "" && oDatos.ValidaDependenciaActiva(CodDependencia) == "")
					throw new System.ApplicationException("El estado de la dependencia seleccionada es inactiva, verifique la información");
    		}
    		   		
    		// A blank or single-space phone passes; any other value must satisfy Validar.EsNumero
    		// or the call throws.
    		if(Telefono == " " || Telefono == "")
    		{
    			Telefono= " ";
    		}
    		else if(Telefono != " " && !Validar.EsNumero(Telefono))
    			throw new System.ApplicationException("El teléfono NO es válido");
    		
    		if(NumeroIntegrantes.ToString() == "")
    		{
    			NumeroIntegrantes = 0;
    		}
    		else
    			if( !Validar.EsNumero(NumeroIntegrantes.ToString()))
    				throw new System.ApplicationException("El número de integrantes NO es válido");
    		
    		if(Tipo!="I" && Tipo!="S")
    			throw new System.ApplicationException("El tipo de establecimiento ingresado no es válido");
    		if(Zona!="U" && Zona!="R")
    			throw new System.ApplicationException("La zona ingresada no es válida");
    		if(Calendario!="A" && Calendario!="B")
    			throw new System.ApplicationException("El Calendario ingresado no es válido");
    		if(DificilAcceso!="N" && DificilAcceso!="S")
    			throw new System.ApplicationException("La opción para dificil acceso ingresada no es válida");
    		
    		// Jornada is checked last and against the database, passed as its decimal string form.
    		using(EvbeLio.EO.BD.EstablecimientoEducativoBD oDatos = new EvbeLio.EO.BD.EstablecimientoEducativoBD(Motor))
			{
    		    if (!oDatos.ValidaJornada(Jornada.ToString()))
    			{
    				throw new System.ApplicationException("La jornada ingresada no es válida");
    			}
    		}    		
		}
		
		/// <summary>
		/// Same rules as the shorter overload, plus date and Categoria checks placed before the
		/// letter-code checks.
		/// </summary>
		public void ValidaFormulario(String CodDependencia,String Tipo,String CodEstablecimientoPadre,String Zona,Decimal NumeroIntegrantes,String Direccion,String Telefono,String Estado,String Calendario,Decimal Jornada,String Resguardo,String Etnia,String ManejaDiscapacitados,String DificilAcceso,DateTime FechaIni,DateTime FechaFin, String Categoria)
		{
			/*REGLAS DE VALIDACIÓN*/
			
			if(CodDependencia == "")
    			throw new System.ApplicationException("Debe digitar un código de dependencia");
    		
			if(Zona=="")
    			throw new System.ApplicationException("Debe seleccionar una zona");
    		if(Estado=="")
    			throw new System.ApplicationException("Debe seleccionar un Estado");
    		if(Tipo=="")
    			throw new System.ApplicationException("Debe seleccionar un tipo de dependencia");
    		if(Jornada.ToString()=="")
    			throw new System.ApplicationException("Debe seleccionar una Jornada");
    		
    		if(Tipo == "S" && CodEstablecimientoPadre == "")
    			throw new System.ApplicationException("Debe digitar un código de establecimiento padre");  

    		if(DificilAcceso == "")
    			throw new System.ApplicationException("Debe seleccionar si es difícil acceso o no");
    		
    		if(Estado != "A" && Estado != "I")
    			throw new System.ApplicationException("El estado ingresado no es válido");
    		
    		using(EstablecimientoEducativoBD oDatos = new EvbeLio.EO.BD.EstablecimientoEducativoBD(Motor))
			{
    			if(CodEstablecimientoPadre != "" && CodDependencia != "")
					if(oDatos.ValidaEstablecimiento(CodEstablecimientoPadre, CodDependencia)=="")
						throw new System.ApplicationException("Debe digitar un código de Establecimiento válido");
    			
    			if(CodDependencia != "" && oDatos.ValidaDependenciaActiva(CodDependencia) == "")
					throw new System.ApplicationException("El Estado de la dependencia seleccionada es inactiva, verifique la información");
    		}
			    		
    		if(Telefono == " " || Telefono == "")
    		{
    			Telefono= " ";
    		}
    		else if(Telefono != " " && !Validar.EsNumero(Telefono))
    			throw new System.ApplicationException("El teléfono NO es válido");
    		
    		if(NumeroIntegrantes.ToString() == "")
    		{
    			NumeroIntegrantes = 0;
    		}
    		else
    			if(!Validar.EsNumero(NumeroIntegrantes.ToString()))
    				throw new System.ApplicationException("El número de integrantes NO es válido");
    		
    		if(!Validar.EsFecha(FechaIni.ToShortDateString()))
    			throw new System.ApplicationException("la Fecha Inicial no es válida");
    		if(!Validar.EsFecha(FechaFin.ToShortDateString()))
    			throw new System.ApplicationException("la Fecha Final no es válida");
    		// FechaFin earlier than FechaIni throws. For example, start 10 March and end 9 March
    		// gives a negative Compare and fails, while equal dates pass.
    		if(DateTime.Compare(FechaFin,FechaIni) < 0)
    			throw new System.ApplicationException("La Fecha Final no puede ser menor a la Fecha Inicial");
    		    			
    		// Categoria must be exactly "1" or "2".
    		if(Categoria != "1" && Categoria != "2")
    			throw new System.ApplicationException("La categoría ingresada no es válida");
    		if(Tipo!="I" && Tipo!="S")
    			throw new System.ApplicationException("El tipo de establecimiento ingresado no es válida");
    		if(Zona!="U" && Zona!="R")
    			throw new System.ApplicationException("La zona ingresada no es válida");
    		if(Calendario!="A" && Calendario!="B")
    			throw new System.ApplicationException("El calendario ingresado no es válida");
    		if(DificilAcceso!="N" && DificilAcceso!="S")
    			throw new System.ApplicationException("La opción para difícil acceso ingresada no es válida");
    		
    		using(EvbeLio.EO.BD.EstablecimientoEducativoBD oDatos = new EvbeLio.EO.BD.EstablecimientoEducativoBD(Motor))
			{
    		    if (!oDatos.ValidaJornada(Jornada.ToString()))
    			{
    				throw new System.ApplicationException("La Jornada ingresada no es válida");
    			}
				
    		}
		}
		
		/// <summary>
		/// Email and DireccionWeb come before the optional CodCiudad and CodCaracterizacion here
		/// but are passed after them to the data layer. Callers that omit the last two send 0 for
		/// both.
		/// </summary>
		public void InsertarEstablecimiento(String CodDependencia,String Tipo,String CodEstablecimientoPadre,String Zona,Decimal NumeroIntegrantes,String Direccion,String Telefono,String Estado,String Calendario,Decimal Jornada,String Resguardo,String Etnia,String ManejaDiscapacitados,String DificilAcceso,String Email,String DireccionWeb, decimal CodCiudad = 0, decimal CodCaracterizacion=0)
		{
			using(EvbeLio.EO.BD.EstablecimientoEducativoBD oDatos = new EvbeLio.EO.BD.EstablecimientoEducativoBD(Motor))
			{
				oDatos.InsertarEstablecimiento(CodDependencia,Tipo,CodEstablecimientoPadre,Zona,NumeroIntegrantes,Direccion,Telefono,Estado,Calendario,Jornada,Resguardo,Etnia,ManejaDiscapacitados,DificilAcceso, CodCiudad, CodCaracterizacion, Email, DireccionWeb);
			}
		}
		
		/// <summary>
		/// Dated variant of the insert. FechaIni, FechaFin and Categoria go between DificilAcceso
		/// and CodCiudad in the data call.
		/// </summary>
		public void InsertarEstablecimiento(String CodDependencia,String Tipo,String CodEstablecimientoPadre,String Zona,Decimal NumeroIntegrantes,String Direccion,String Telefono,String Estado,String Calendario,Decimal Jornada,String Resguardo,String Etnia,String ManejaDiscapacitados,String DificilAcceso,DateTime FechaIni,DateTime FechaFin,String Categoria,String Email,String DireccionWeb, decimal CodCiudad = 0, decimal CodCaracterizacion=0)
		{
			using(EvbeLio.EO.BD.EstablecimientoEducativoBD oDatos = new EvbeLio.EO.BD.EstablecimientoEducativoBD(Motor))
			{
				oDatos.InsertarEstablecimiento(CodDependencia,Tipo,CodEstablecimientoPadre,Zona,NumeroIntegrantes,Direccion,Telefono,Estado,Calendario,Jornada,Resguardo,Etnia,ManejaDiscapacitados,DificilAcceso,FechaIni,FechaFin,Categoria,CodCiudad,CodCaracterizacion,Email,DireccionWeb);
			}
		}
		
		/// <summary>
		/// Same argument reordering as the undated insert, for a modification.
		/// </summary>
		public void ModificarEstablecimiento(String CodDependencia,String Tipo,String CodEstablecimientoPadre,String Zona,Decimal NumeroIntegrantes,String Direccion,String Telefono,String Estado,String Calendario,Decimal Jornada,String Resguardo,String Etnia,String ManejaDiscapacitados,String DificilAcceso, String Email, String DireccionWeb, decimal CodCiudad = 0, decimal CodCaracterizacion=0)
		{
			using(EvbeLio.EO.BD.EstablecimientoEducativoBD oDatos = new EvbeLio.EO.BD.EstablecimientoEducativoBD(Motor))
			{
				oDatos.ModificarEstablecimiento(CodDependencia,Tipo,CodEstablecimientoPadre,Zona,NumeroIntegrantes,Direccion,Telefono,Estado,Calendario,Jornada,Resguardo,Etnia,ManejaDiscapacitados,DificilAcceso, CodCiudad, CodCaracterizacion, Email, DireccionWeb);
			}
		}
		
		/// <summary>
		/// Dated modification, forwarding the dates and Categoria in the same position as the dated
		/// insert.
		/// </summary>
		public void ModificarEstablecimiento(String CodDependencia,String Tipo,String CodEstablecimientoPadre,String Zona,Decimal NumeroIntegrantes,String Direccion,String Telefono,String Estado,String Calendario,Decimal Jornada,String Resguardo,String Etnia,String ManejaDiscapacitados,String DificilAcceso,DateTime FechaIni,DateTime FechaFin,String Categoria, String Email, String DireccionWeb, decimal CodCiudad = 0, decimal CodCaracterizacion=0)
		{
			using(EvbeLio.EO.BD.EstablecimientoEducativoBD oDatos = new EvbeLio.EO.BD.EstablecimientoEducativoBD(Motor))
			{
				oDatos.ModificarEstablecimiento(CodDependencia,Tipo,CodEstablecimientoPadre,Zona,NumeroIntegrantes,Direccion,Telefono,Estado,Calendario,Jornada,Resguardo,Etnia,ManejaDiscapacitados,DificilAcceso,FechaIni,FechaFin, Categoria, CodCiudad, CodCaracterizacion, Email, DireccionWeb);
			}
		}
		
		
		/// <summary>
		/// Turns UI filter values into query values and returns the command built by the data
		/// layer. Zona and TipoDependencia must not be null, since Equals is called on them.
		/// </summary>
		public IDbCommand CargarFiltro(String CodDependencia, String CodEstablecimiento, String Zona, String Jornada, String TipoDependencia)
		{
			Decimal decJornada = 0;
			if(Zona.Equals("(todo)"))
				Zona = String.Empty;
			
			// Blank or null Jornada stays 0. Otherwise Decimal.Parse runs, and a non-numeric value
			// such as "M" throws FormatException.
			if(!String.IsNullOrWhiteSpace(Jornada))
				decJornada = Decimal.Parse(Jornada); 
			
		 	if(TipoDependencia.Equals("(todo)"))
				TipoDependencia = String.Empty;

		 	using(EvbeLio.EO.BD.EstablecimientoEducativoBD oDatos = new EvbeLio.EO.BD.EstablecimientoEducativoBD(Motor))
			{    				
				return oDatos.CargarFiltro(CodDependencia,CodEstablecimiento,Zona,decJornada,TipoDependencia);
			}
		}
		
		/// <summary>
		/// Returns the named field of the dependency's group value as the data layer reads it.
		/// </summary>
		public String ObtenerCampoValorGrupo(String Campo,String CodDependencia)
		{
		    using(EvbeLio.EO.BD.EstablecimientoEducativoBD oDatos = new EvbeLio.EO.BD.EstablecimientoEducativoBD(Motor))
			{
				return oDatos.ObtenerCampoValorGrupo(Campo,CodDependencia);
			}
		}

		/// <summary>
		/// Deletes the establishment for the code through the data layer.
		/// </summary>
		public void Eliminar(string CodDependencia)
		{
			using (EvbeLio.EO.BD.EstablecimientoEducativoBD oDatos = new EvbeLio.EO.BD.EstablecimientoEducativoBD(Motor))
			{
				oDatos.Eliminar(CodDependencia);
			}
		}

		/// <summary>
		/// Blank or null code returns an empty string without calling the lookup. Otherwise it
		/// returns the data layer's ValidaDependencia result, the same call ValidaDependencia below
		/// makes.
		/// </summary>
		public string ValidaEstablecimiento(string CodEstablecimiento)
		{
			string strEstablecimiento = string.Empty;
			using(EvbeLio.EO.BD.EstablecimientoEducativoBD oDatos = new EvbeLio.EO.BD.EstablecimientoEducativoBD(Motor))
			{
			    if(!string.IsNullOrWhiteSpace(CodEstablecimiento))    			
    				strEstablecimiento = oDatos.ValidaDependencia(CodEstablecimiento);

			}
			return strEstablecimiento;
		}
		 
		/// <summary>
		/// Returns the data layer's ValidaDependencia result for the code, or an empty string when
		/// the code is blank or null.
		/// </summary>
		public string  ValidaDependencia(string CodDependencia)
		{
			string strEstablecimiento = string.Empty;
			using(EvbeLio.EO.BD.EstablecimientoEducativoBD oDatos = new EvbeLio.EO.BD.EstablecimientoEducativoBD(Motor))
			{
			    if(!string.IsNullOrWhiteSpace(CodDependencia))    			
    				strEstablecimiento = oDatos.ValidaDependencia(CodDependencia);

			}
			return strEstablecimiento;
		 }

	}
}
