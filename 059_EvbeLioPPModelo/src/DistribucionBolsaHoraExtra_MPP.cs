/*
 * Models for distributing a pool of overtime hours: the stored row, separate inputs for creating
 * and for editing, and a filter that returns matching rows as list items. The create input has no
 * key and no balance, and the edit input adds both. The list item adds display names for hour type
 * and subtype and reports the quantity as CantidadHoras. Property names differ in casing and
 * sometimes in spelling between types (VINCULACIONDET, VINCULACIONDEt, vinculcionDet), so a
 * case-sensitive name match will not pair all of them.
 */
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.Modelo
{
    public class DistribucionBolsaHoraExtra_MPP
    {
        public decimal CODDISTRIBUCIOBOLSAHORA { get; set; }

        public string DISTRIBUCIONBOLSAHORAEXTRA { get; set; }

        public decimal CODTIPOHORA { get; set; }

        public decimal CODSUBTIPOHORA { get; set; }

        public string CODDEPENDENCIA { get; set; }

        public DateTime FECHAINI { get; set; }

        public DateTime FECHAFIN { get; set; }

        /// <summary>
        /// CANTIDAD and SALDO are separate stored values, and no code here derives one from the
        /// other.
        /// </summary>
        public decimal CANTIDAD { get; set; }

        public decimal? CODACTOADMINISTRATIVO { get; set; }

        public DateTime? FECHAACTOADMINISTRATIVO { get; set; }

        public string NUMEROACTOADMINISTRATIVO { get; set; }

        /// <summary>
        /// The link number and detail are nullable, so a distribution row can exist without a link.
        /// </summary>
        public decimal? NUMVINCULACION { get; set; }

        public decimal? VINCULACIONDET { get; set; }

        public decimal SALDO { get; set; }
    }

    /// <summary>
    /// Creation input. Unlike the edit model, it carries no key and no balance.
    /// </summary>
    public class NuevoDistribucionBolsaHoraExtraViewModel
    {
        public string Distribucionbolsahoraextra { get; set; }

        public decimal Codtipohora { get; set; }

        public decimal Codsubtipohora { get; set; }

        public string CodDependencia { get; set; }

        public DateTime Fechaini { get; set; }

        public DateTime Fechafin { get; set; }

        public decimal Cantidad { get; set; }

        public decimal? Codactoadministrativo { get; set; }

        public DateTime? Fechaactoadministrativo { get; set; }

        public string Numeroactoadministrativo { get; set; }

        public decimal? Numvinculacion { get; set; }

        public decimal? VINCULACIONDEt { get; set; }
        
    }

    /// <summary>
    /// Edit input. It carries the key and Saldo in addition to the creation fields, so an edit form
    /// can send back the current balance.
    /// </summary>
    public class EditarDistribucionBolsaHoraExtraViewModel
    {
        public decimal codDistribucioBolsaHora { get; set; }

        public string distribucionbolsahoraextra { get; set; }

        public decimal codtipohora { get; set; }

        public decimal codsubtipohora { get; set; }

        public string CodDependencia { get; set; }
        public DateTime fechaini { get; set; }

        public DateTime fechafin { get; set; }

        public decimal cantidad { get; set; }
        public decimal Saldo { get; set; }

        public decimal? codactoadministrativo { get; set; }

        public DateTime? fechaactoadministrativo { get; set; }

        public string numeroactoadministrativo { get; set; }

        public decimal? numvinculacion { get; set; }

        public decimal? vinculcionDet { get; set; }
    }

    /// <summary>
    /// Every criterion is nullable or a string, so any of them can be left unset. Lista starts
    /// empty, so results can be appended without a null check.
    /// </summary>
    public class FiltroDistribucionBolsaHoraExtraViewModel
    {
        public decimal? CodDistribucioBolsaHora { get; set; }
        public decimal? Codtipohora { get; set; }
        public decimal? Codsubtipohora { get; set; }
        public string CodDependencia { get; set; }
        public DateTime? fechaini { get; set; }

        public DateTime? fechafin { get; set; }

        public List<FiltroItemDistribucionBolsaHoraExtra> Lista { get; set; } = new List<FiltroItemDistribucionBolsaHoraExtra>();
    }

    public class FiltroItemDistribucionBolsaHoraExtra
    {
        public decimal codDistribucioBolsaHora { get; set; }
        public string distribucionBolsaHoraExtra { get; set; }

        public decimal codtipohora { get; set; }

        public string tipoHora { get; set; }

        public decimal codsubtipohora { get; set; }

        public string subTipoHora { get; set; }

        public string codDependencia { get; set; }

        public DateTime fechaini { get; set; }

        public DateTime fechafin { get; set; }

        /// <summary>
        /// The quantity is named CantidadHoras here, not cantidad or CANTIDAD, so copying from the
        /// row type needs an explicit assignment.
        /// </summary>
        public decimal CantidadHoras { get; set; }

        public decimal Saldo { get; set; }
    }

}
