/*
 * Groups small carrier types. GestionOcurrencia_MEO is reached from Dependencia and Cargo through
 * DepOtrosValores. ResDataGen returns a record count, a status flag, a DataTable and a NodoTabla
 * list together. The file also defines the node and cargo list items, and MetaVM with its
 * OpcionItem choices.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace EvbeLio.EO.Modelo
{
    public class GestionOcurrencia_MEO
    {
        public string Proceso { get; set; }
        public string CodEstructura { get; set; }
        public string CodDependencia { get; set; }
        public string CodCargo { get; set; }
        public string Consecutivo { get; set; }
        public string Reglas { get; set; }
        public bool SelecionFiltros { get; set; }
        public bool ProcessSucess { get; set; }
    }

    public class ResDataGen
    {
        public decimal registros { get; set; }
        public bool Estado { get; set; }
        public DataTable data { get; set; }
        /// <summary>
        /// Initialized empty, so a ResDataGen with no nodes still has a non-null Lista.
        /// </summary>
        public List<NodoTabla> Lista { get; set; } = new List<NodoTabla>();
    }

    public class NodoTabla
    {
        public string Id { get; set; }
        public string ParentId { get; set; }
        public string Nombre { get; set; }
        public decimal Nivel { get; set; }
        public string EsGrupo { get; set; }
        public string Activa { get; set; }
        public string CodAlterno { get; set; }
        public decimal Hijos { get; set; }
        public bool HijosCargados { get; set; }
    }

    public class ListCargo
    {
        public string Id { get; set; }
        public string Nombre { get; set; }
        public int Consecutivo { get; set; }
    }

    public class MetaVM
    {
        public decimal? CodMeta { get; set; }
        public string CodDependencia { get; set; }
        public string Dependencia { get; set; }
        public DateTime? FechaInicio { get; set; }
        public DateTime? FechaFin { get; set; }
        public string Meta { get; set; }
        public bool EsNuevaMeta { get; set; }
        /// <summary>
        /// Not initialized, so ListaMetas is null until a caller assigns it, unlike
        /// ResDataGen.Lista.
        /// </summary>
        public List<OpcionItem> ListaMetas { get; set; }
        public string HGA { get; set; }

        /// <summary>
        /// The three ...Original properties sit beside CodMeta, CodDependencia and FechaInicio, so
        /// one MetaVM can carry a second value of each alongside the current one.
        /// </summary>
        public decimal? CodMetaOriginal { get; set; }
        public string CodDependenciaOriginal { get; set; }
        public DateTime? FechaInicioOriginal { get; set; }
    }

    public class OpcionItem
    {
        public string Valor { get; set; }
        public string Texto { get; set; }
        public bool Seleccionado { get; set; }
    }
}
