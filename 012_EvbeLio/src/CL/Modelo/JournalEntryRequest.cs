/*
 * Plain data classes for an accounting journal entry. JournalEntryDraft wraps a JournalVoucher,
 * which wraps one JournalEntry holding two date strings and a list of lines. Each JournalEntryLine
 * carries an account, debit and credit amounts as doubles, a memo, project and costing codes, and
 * a set of U_ prefixed fields. No logic runs beyond the constructor.
 */
using System.Collections.Generic;

namespace EvbeLio.CL.Modelo
{
    public class JournalEntry
    {
        public List<JournalEntryLine> JournalEntryLines { get; set; }
        public string DueDate { get; set; }
        public string ReferenceDate { get; set; }
        public JournalEntry()
        {
            // The list is created here so lines can be added right away without a null check.
            JournalEntryLines = new List<JournalEntryLine>();
        }
    }
    public class JournalEntryLine
    {
        public string AccountCode { get; set; }
        public string ShortName { get; set; }
        public double Debit { get; set; }
        public double Credit { get; set; }
        public string LineMemo { get; set; }
        public string ProjectCode { get; set; }
        public string CostingCode { get; set; }
        public string U_EXX_SocioNegocio { get; set; }
        public string U_EXX_TipoMM { get; set; }
        public string U_EXX_CodRet { get; set; }
        public double U_EXX_BaseRet { get; set; }
        public double U_EXX_TarifaRet { get; set; }
        public string U_EXX_FlagImp { get; set; }
        public string U_EXX_FlagTer { get; set; }
        public string U_EXX_IFRS_Notas { get; set; }
        public string U_EXX_FlagTMM { get; set; }
        public string BPLID { get; set; }
    }
    public class JournalVoucher
    {
        public JournalEntry JournalEntry { get; set; }
    }

    public class JournalEntryDraft
    {
        public JournalVoucher JournalVoucher { get; set; }        
    }


}
