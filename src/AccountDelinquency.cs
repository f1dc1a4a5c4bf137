/*
 * Keeps account delinquencies as lines of a comma-separated file, and loads or resolves one of
 * them by its key. Each method reads the whole file again and finds the line whose first field
 * equals AccountDelinquencyKey, so the key must be set before either call. LoadByKey copies the
 * collection key and the two lien keys into the objects that Delinquency creates. Resolve rewrites
 * that line with the employee and the code and keeps its first four fields. DelinquencyHistory
 * carries the same three parts plus a resolver and a resolution of its own.
 */
using System;
using System.IO;

using Welririx.Core;
using Welririx.Core.Entity;

namespace Welririx.Billing
{
	public class Resolution { public String Code { get; set; } }
	/// <summary>A key of 1 or below means the delinquency has no collection or no lien.</summary>
	public class Collections { public int CollectionsKey { get; set; } = 1; public Resolution Resolution { get; } = new Resolution(); }
	public class Lien { public int LienKey { get; set; } = 1; public Resolution Resolution { get; } = new Resolution(); }

	public interface IDelinquency
	{
		Collections Collections { get; }
		Lien AddressLien { get; }
		Lien ParcelLien { get; }
	}

	public interface IAccountDelinquency : IDelinquency
	{
		int AccountDelinquencyKey { get; set; }
		Result LoadByKey();
		Result Resolve(int nEmployeeID, String strResolutionCode);
	}

	public interface IDelinquencyHistory : IDelinquency
	{
		Employee ResolvedBy { get; set; }
		Resolution Resolution { get; }
	}

	public class Delinquency : IDelinquency
	{
		public Collections Collections { get; } = new Collections();
		public Lien AddressLien { get; } = new Lien();
		public Lien ParcelLien { get; } = new Lien();
	}

	public class DelinquencyHistory : Delinquency, IDelinquencyHistory
	{
		public Employee ResolvedBy { get; set; }
		public Resolution Resolution { get; } = new Resolution();
	}

	public class AccountDelinquency : Delinquency, IAccountDelinquency
	{
		/// <summary>The data file: AccountDelinquencyKey,CollectionsKey,AddressLienKey,ParcelLienKey,ResolvedBy,ResolutionCode.</summary>
		public static String DataFile = Path.Combine(AppContext.BaseDirectory, "AccountDelinquency.csv");
		public int AccountDelinquencyKey { get; set; }

		/// <summary>
		/// The first field is compared as text, so "07" never matches key 7, and a header line is
		/// skipped. Array.FindIndex returns -1 when no line matches.
		/// </summary>
		private int FindRecord(String[] astrLines) => Array.FindIndex(astrLines, strLine => strLine.Split(',')[0] == AccountDelinquencyKey.ToString());

		public Result LoadByKey() {
			String[] astrLines = File.ReadAllLines(DataFile);
			int nRecord = FindRecord(astrLines);
			if (nRecord < 0) {
				// When no record is found, the three keys keep whatever values they had before,
				// which is 1 on a new object.
				return new Result(this, 0, ResultSeverity.NoDataFound, "No account delinquency " + AccountDelinquencyKey + ".");
			}
			String[] astrFields = astrLines[nRecord].Split(',');
			// int.Parse throws on an empty or non-numeric field, and a line with fewer than four
			// fields throws on the index.
			Collections.CollectionsKey = int.Parse(astrFields[1]);
			AddressLien.LienKey = int.Parse(astrFields[2]);
			ParcelLien.LienKey = int.Parse(astrFields[3]);
			return Result.Success;
		}

		public Result Resolve(int nEmployeeID, String strResolutionCode) {
			String[] astrLines = File.ReadAllLines(DataFile);
			int nRecord = FindRecord(astrLines);
			if (nRecord < 0) {
				return new Result(this, 0, ResultSeverity.Error, "Account delinquency " + AccountDelinquencyKey + " is not there to resolve.");
			}
			// Only the first four fields are kept, so an earlier resolver and code are replaced.
			// For example, "4,1,1,8,," with employee 42 and code PAID becomes "4,1,1,8,42,PAID".
			astrLines[nRecord] = String.Join(",", astrLines[nRecord].Split(',')[..4]) + "," + nEmployeeID + "," + strResolutionCode;
			// The whole file is written back, with every other line unchanged.
			File.WriteAllLines(DataFile, astrLines);
			return Result.Success;
		}
	}
}
