/*
 * Passes vacancy lookups through to the data layer and checks their inputs and results. Three
 * validation methods throw a plain Exception carrying a user-facing message when a search has no
 * criteria or finds nothing. Each query method opens its own ConsultaVacantesBD on the inherited
 * Motor, passes its arguments through unchanged, and disposes that object when the call returns.
 * The only state held between calls is the Motor given to the constructor, so calls need no fixed
 * order. The dependency list from ObtenerDependencias has the type that ValidacionesFiltro and
 * Filtrar accept.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace EOProceso
{
    public class ConsultaVacantesPrc : EVROLIN.HG.Proceso.BasePrc
    {
        private readonly EVROLIN.HG.BD.Motor _motor;

        public ConsultaVacantesPrc(EVROLIN.HG.BD.Motor MotorPrc) : base(MotorPrc)
        {
            this._motor = MotorPrc;
        }

        public void ValidacionesFiltro(List<EvbeLio.EO.BD.ConsultaVacantesBD.DependenciaItem> Dependencias)
        {
            // An empty list gets the "not found" message, while a null list makes Any throw
            // ArgumentNullException instead.
            if (!Dependencias.Any())
                throw new Exception("Búsqueda no encontrada");
        }
        public void ValidacionesFiltroInstituciones(List<EvbeLio.EO.Modelo.EstablecimientoFiltro_E> instituciones)
        {
            if (!instituciones.Any())
                throw new Exception("Búsqueda no encontrada");
        }
        public void ValidacionesFiltroInicial(EvbeLio.EO.Modelo.EstablecimientoEducativo_MEO Dependencia)
        {
            // Only null counts as missing here, so a criterion set to an empty string lets the
            // search go ahead.
            if (Dependencia.CODALTERNO == null && Dependencia.CODDEPENDENCIA == null && Dependencia.INSTITUCION == null)
                throw new Exception("Por favor, ingrese al menos un criterio para realizar la búsqueda.");
        }

        //Consultar dependencias 
        public List<EvbeLio.EO.BD.ConsultaVacantesBD.DependenciaItem> ObtenerDependencias(EvbeLio.EO.Modelo.EstablecimientoEducativo_MEO Modelo)
        {
            // The using block disposes the data object even when the query throws; on success the
            // list is returned first and the object is disposed afterwards.
            using (EvbeLio.EO.BD.ConsultaVacantesBD datos = new EvbeLio.EO.BD.ConsultaVacantesBD(Motor))
            {
                return datos.ObtenerDependencias(Modelo);
            }
        }

        //Filtrar instituciones
        public List<EvbeLio.EO.Modelo.EstablecimientoFiltro_E> Filtrar(List<EvbeLio.EO.BD.ConsultaVacantesBD.DependenciaItem> ListaDependencias, EvbeLio.EO.Modelo.EstablecimientoEducativo_MEO Modelo )
        {
            // The dependency list and the search model go on together, so the filter can narrow
            // the earlier dependency results by the same criteria.
            using (EvbeLio.EO.BD.ConsultaVacantesBD datos = new EvbeLio.EO.BD.ConsultaVacantesBD(Motor))
            {
                return datos.Filtrar(ListaDependencias, Modelo);
            }
        }

        public List<EvbeLio.EO.Modelo.EstablecimientoSedeFiltro_E> FiltrarSedes(String CodDependencia)
        {
            using (EvbeLio.EO.BD.ConsultaVacantesBD datos = new EvbeLio.EO.BD.ConsultaVacantesBD(Motor))
            {
                return datos.FiltrarSedes(CodDependencia);
            }
        }
        
        public List<EvbeLio.EO.Modelo.EstablecimientoAdmin_E> ObtenerPlantaAdmin(String CodDependencia)
        {
            using (EvbeLio.EO.BD.ConsultaVacantesBD datos = new EvbeLio.EO.BD.ConsultaVacantesBD(Motor))
            {
                return datos.ObtenerPlantaAdmin(CodDependencia);
            }
        }

        public List<EvbeLio.EO.Modelo.EstablecimientoDocente_E> ObtenerPlantaDocente(String CodDependencia)
        {
            using (EvbeLio.EO.BD.ConsultaVacantesBD datos = new EvbeLio.EO.BD.ConsultaVacantesBD(Motor))
            {
                return datos.ObtenerPlantaDocente(CodDependencia);
            }
        }


        public EvbeLio.EO.Modelo.EstablecimientoInstitucion_MUEO ObtenerDatosInstitucion(String CodDependencia)
        {
            using (EvbeLio.EO.BD.ConsultaVacantesBD datos = new EvbeLio.EO.BD.ConsultaVacantesBD(Motor))
            {
                return datos.ObtenerDatosInstitucion(CodDependencia);
            }
        }


        public EvbeLio.EO.Modelo.EstablecimientoInstitucionRector_VUEO ObtenerDatosInstitucionRector(String CodDependencia)
        {
            using (EvbeLio.EO.BD.ConsultaVacantesBD datos = new EvbeLio.EO.BD.ConsultaVacantesBD(Motor))
            {
                return datos.ObtenerDatosInstitucionRector(CodDependencia);
            }
        }

        public EvbeLio.EO.Modelo.EstablecimientoInstitucionRectorProv_MUEO ObtenerDatosInstitucionProvisional(String CodDependencia)
        {
            using (EvbeLio.EO.BD.ConsultaVacantesBD datos = new EvbeLio.EO.BD.ConsultaVacantesBD(Motor))
            {
                return datos.ObtenerDatosInstitucionProvisional(CodDependencia);
            }
        }
    }
}
