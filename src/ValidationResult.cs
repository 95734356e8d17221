/*
 * Holds a validation outcome: its type, a currency reward and an error text.
 */
using UnityEngine;

public class ValidationResult {
	public ValidationResultType Type { get; set; }
	public Currency Reward { get; set; }
	public string Error { get; set; }
}
