/*
 * Exposes a static RequestReview that returns at once and does nothing.
 */
using UnityEngine;

public class NativeReviewRequest
{

	public static void RequestReview()
	{
	}
}
