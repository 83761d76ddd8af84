/*
 * Defines a journal entry with its lines, wrapped first as a voucher and then as a draft. It also
 * defines a response that carries a success part and an error part, each with a code and a message
 * holding a language and a value. JournalEntry starts with an empty line list, and Response builds
 * both parts with their messages, so callers can set nested fields right after construction
 * without null checks.
 */
using System.Collections.Generic;

namespace EvbeLio.CL.Modelo
{
    public class JournalEntry
    {
        public List<JournalEntryLine> JournalEntryLines { get; set; }
        /// <summary>
        /// Both dates are plain strings, so their format is whatever the caller writes.
        /// </summary>
        public string DueDate { get; set; }
        public string ReferenceDate { get; set; }
        /// <summary>
        /// Starting with an empty list lets lines be added directly after construction.
        /// </summary>
        public JournalEntry() {
           JournalEntryLines =  new List<JournalEntryLine>();
        }
    }

    public class JournalEntryLine
    {
        /// <summary>
        /// Account Code
        /// </summary>
        public string AccountCode { get; set; }
        public string ShortName { get; set; }
        /// <summary>
        /// Debit and Credit are doubles, so amounts use binary floating point rather than decimal.
        /// </summary>
        public double Debit { get; set; }
        public double Credit { get; set; }
        public string LineMemo { get; set; }
        public string ProjectCode { get; set; }
        public string CostingCode { get; set; }
        /// <summary>
        /// CodigoTercero
        /// </summary>
        public string U_EXX_SocioNegocio { get; set; }
        public string U_EXX_TipoMM { get; set; }
        public string U_EXX_CodRet { get; set; }
        /// <summary>
        /// These two amounts are also doubles, unlike the string fields around them.
        /// </summary>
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

    public class Response
    {
        /// <summary>
        /// Creates both parts and their messages up front, so code and message fields can be set at
        /// once.
        /// </summary>
        public Response()
        {
            error = new Error();
            error.message = new Message();
            succces = new Success();
            succces.message = new Message();

        }
        public Success succces { get; set; }
        public Error error { get; set; }
    }



    public class Success
    {
        public Success()
        {
            message = new Message();
        }
        public string code { get; set; }
        public Message message { get; set; }
    }

    public class Error
    {
        public Error()
        {
            message = new Message();
        }
        public string code { get; set; }
        public Message message { get; set; }
    }

    public class Message
    {
        public string lang { get; set; }
        public string value { get; set; }
    }
}
