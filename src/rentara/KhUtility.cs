/*
 * Stateless helpers shared by the UI code: small math and parsing routines, Unity scene and
 * texture lookups, and coroutines. Each scroll coroutine method returns an iterator that runs only
 * once started, and each sets its value exactly to the end before calling the optional completion
 * callback. WaitBusyFromAction is the one helper that starts its own coroutine, through
 * CoroutineHandler. The two private Reverse Polish routines work as a pair: ToReversePolish turns
 * space-separated infix into postfix, and ReversePolish evaluates that postfix.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Math = System.Math;
using Object = UnityEngine.Object;

namespace rentara
{
	public static class KhUtility
	{
		/// <summary>パス結合</summary>
		public static string PathCombines(params string[] f_filePaths)
		{
			// Starting from an empty string makes the first element the path as it is; an empty
			// argument list returns an empty string.
			var t_combinedPath = string.Empty;

			foreach (var t_filePath in f_filePaths)
			{
				// Path.Combine drops everything before a rooted element and throws on a null
				// element; e.g. ("a", "b") gives a and b joined by the platform separator.
				t_combinedPath = Path.Combine(t_combinedPath, t_filePath);
			}

			return t_combinedPath;
		}

		/// <summary>列挙内にnullが含まれているならtrue</summary>
		public static bool AnyNull(params object[] objects)
		{
			// A single object[] or reference-type array passed alone becomes the params array, so
			// its elements are checked; in a call such as AnyNull(x, array) the array counts as
			// one element and its contents are not checked.
			return objects.Any(obj => obj == null);
		}

		/// <summary>含まれていたらエラーを出すし実行を止める</summary>
		public static void ContainsNullAssert(params object[] f_objects)
		{
			if (AnyNull(f_objects))
			{
				// Reached only when at least one argument is null, passing the message with a
				// false condition.
				NDebug.Assert("オブジェクトに null が含まれています。", false);
			}
		}

		/// <summary>PingPong 周期値の指定版</summary>
		public static float PingPong(float f_time, float f_min, float f_max, float f_roundTripTimeSec = 1.0f)
		{
			// Taking the absolute difference keeps the range length positive, so with f_min above
			// f_max the output still starts at f_min and rises by that length.
			var t_diff = Mathf.Abs(f_max - f_min);
			// Scaling time by 2 × diff / period makes PingPong go up and back once per
			// f_roundTripTimeSec; e.g. min 0, max 1, period 1: time 0.25 gives 0.5, 0.5 gives 1,
			// 0.75 gives 0.5.
			return Mathf.PingPong(f_time * t_diff / f_roundTripTimeSec * 2.0f, t_diff) + f_min;
		}

		/// <summary>Repeat 周期値の指定版</summary>
		public static float Repeat(float f_time, float f_min, float f_max, float f_roundTripTimeSec = 1.0f)
		{
			var t_diff = Mathf.Abs(f_max - f_min);
			// Uses the same time scale as PingPong, but Repeat wraps at diff, so the sawtooth
			// restarts every half f_roundTripTimeSec; e.g. min 0, max 1, period 1: time 0.25 gives
			// 0.5 and 0.5 wraps to 0.
			return Mathf.Repeat(f_time * t_diff / f_roundTripTimeSec * 2.0f, t_diff) + f_min;
		}

		/// <summary>スクロールの x の位置を 0 に戻す</summary>
		public static IEnumerator HorizontalNormalizedPositionResetTo0(ScrollRect f_scrollRect, float f_moveTimeSec = 0.2f, Action f_onComplete = null)
		{
			// A null or destroyed ScrollRect ends the coroutine at once, and the callback is not
			// run.
			if (f_scrollRect == null)
			{
				yield break;
			}

			// A zero or negative duration jumps straight to the end and still runs the callback,
			// which also keeps the division below from using zero.
			if (f_moveTimeSec <= 0.0f)
			{
				f_scrollRect.horizontalNormalizedPosition = 0.0f;
				f_onComplete?.Invoke();
				yield break;
			}

			// The rate is one full normalized unit per f_moveTimeSec, so starting at 0.5 with 0.2
			// s the move takes about 0.1 s.
			var t_speedPerSec = 1.0f / f_moveTimeSec;

			while (0.0f < f_scrollRect.horizontalNormalizedPosition)
			{
				f_scrollRect.horizontalNormalizedPosition -= t_speedPerSec * Time.deltaTime;
				yield return null;
			}

			// The last step usually overshoots below 0, so the value is set exactly before the
			// callback.
			f_scrollRect.horizontalNormalizedPosition = 0.0f;
			f_onComplete?.Invoke();
		}

		/// <summary>スクロールの x の位置を 1 に戻す</summary>
		public static IEnumerator HorizontalNormalizedPositionResetTo1(ScrollRect f_scrollRect, float f_moveTimeSec = 0.2f, Action f_onComplete = null)
		{
			if (f_scrollRect == null)
			{
				yield break;
			}

			if (f_moveTimeSec <= 0.0f)
			{
				f_scrollRect.horizontalNormalizedPosition = 1.0f;
				f_onComplete?.Invoke();
				yield break;
			}

			var t_speedPerSec = 1.0f / f_moveTimeSec;

			// Mirrors the move to 0, counting up until the position reaches 1.
			while (f_scrollRect.horizontalNormalizedPosition < 1.0f)
			{
				f_scrollRect.horizontalNormalizedPosition += t_speedPerSec * Time.deltaTime;
				yield return null;
			}

			f_scrollRect.horizontalNormalizedPosition = 1.0f;
			f_onComplete?.Invoke();
		}

		/// <summary>スクロールの y の位置を 0 に戻す</summary>
		public static IEnumerator VerticalNormalizedPositionResetTo0(ScrollRect f_scrollRect, float f_moveTimeSec = 0.2f, Action f_onComplete = null)
		{
			// Unity's bool conversion is false for both null and destroyed objects, so either case
			// ends here without a callback.
			if (!f_scrollRect)
			{
				yield break;
			}

			if (f_moveTimeSec <= 0.0f)
			{
				f_scrollRect.verticalNormalizedPosition = 0.0f;
				f_onComplete?.Invoke();
				yield break;
			}

			var t_speedPerSec = 1.0f / f_moveTimeSec;

			while (0.0f < f_scrollRect.verticalNormalizedPosition)
			{
				f_scrollRect.verticalNormalizedPosition -= t_speedPerSec * Time.deltaTime;
				yield return null;
			}

			f_scrollRect.verticalNormalizedPosition = 0.0f;
			f_onComplete?.Invoke();
		}

		/// <summary>スクロールの y の位置を 1 に戻す</summary>
		public static IEnumerator VerticalNormalizedPositionResetTo1(ScrollRect f_scrollRect, float f_moveTimeSec = 0.2f, Action f_onComplete = null)
		{
			if (!f_scrollRect)
			{
				yield break;
			}

			if (f_moveTimeSec <= 0.0f)
			{
				f_scrollRect.verticalNormalizedPosition = 1.0f;
				f_onComplete?.Invoke();
				yield break;
			}

			var t_speedPerSec = 1.0f / f_moveTimeSec;

			while (f_scrollRect.verticalNormalizedPosition < 1.0f)
			{
				f_scrollRect.verticalNormalizedPosition += t_speedPerSec * Time.deltaTime;
				yield return null;
			}

			f_scrollRect.verticalNormalizedPosition = 1.0f;
			f_onComplete?.Invoke();
		}

		/// <summary>人物オブジェクトがビジーの間、f_act を遅延実行する</summary>
		public static Coroutine WaitBusyFromAction(Action f_act, float f_delaySec = 0.0f)
		{
			// The coroutine runs on CoroutineHandler rather than on a component, and the returned
			// handle can be used to stop it.
			return CoroutineHandler.StartCoroutine(WaitBusy(f_act, f_delaySec));
		}
		private static IEnumerator WaitBusy(Action f_act, float f_delaySec)
		{
			// IsBusy is polled each frame, and the delay starts only after it turns false, so the
			// total wait is the busy time plus f_delaySec.
			yield return new WaitWhile(() => GameMain.Instance.CharacterMgr.IsBusy());
			yield return new WaitForSeconds(f_delaySec);

			f_act?.Invoke();
		}

		/// <summary>Enum版 Parse</summary>
		public static T EnumParse<T>(string s)
		{
			// Enum.Parse here is case-sensitive and throws ArgumentException for a name that T
			// does not define; T must be an enum type.
			return (T)Enum.Parse(typeof(T), s);
		}

		/// <summary>Vector2 の配列の中心を返す</summary>
		public static Vector2 MidPoint(params Vector2[] f_vecAry)
		{
			var t_sumX = 0.0f;
			var t_sumY = 0.0f;

			foreach (var t_vec in f_vecAry)
			{
				t_sumX += t_vec.x;
				t_sumY += t_vec.y;
			}

			// Returns the plain average, e.g. (0,0) and (2,4) give (1,2); an empty array divides 0
			// by 0, giving NaN in each component.
			return new Vector2(t_sumX / f_vecAry.Length, t_sumY / f_vecAry.Length);
		}

		/// <summary>Vector3 の配列の中心を返す</summary>
		public static Vector3 MidPoint(params Vector3[] f_vecAry)
		{
			var t_sumX = 0.0f;
			var t_sumY = 0.0f;
			var t_sumZ = 0.0f;

			foreach (var t_vec in f_vecAry)
			{
				t_sumX += t_vec.x;
				t_sumY += t_vec.y;
				t_sumZ += t_vec.z;
			}

			return new Vector3(t_sumX / f_vecAry.Length, t_sumY / f_vecAry.Length, t_sumZ / f_vecAry.Length);
		}

		/// <summary>シーン上からオブジェクトを取得</summary>
		/// <param name="f_strObjName">取得したいオブジェクトの名前</param>
		/// <param name="f_bNoError">オブジェクトが見つからなかったらnullを返します</param>
		/// <returns>見つからなかった場合、返り値は保証されません。</returns>
		public static GameObject GetObject(string f_strObjName, bool f_bNoError = false)
		{
			// GameObject.Find matches only active objects and treats a name containing slashes as
			// a hierarchy path.
			var t_foundObject = GameObject.Find(f_strObjName);

			// With f_bNoError set, a missing object returns null quietly; otherwise the miss is
			// reported through NDebug.Assert.
			if (f_bNoError)
			{
				if (t_foundObject == null)
				{
					return null;
				}
			}
			else if (t_foundObject == null)
			{
				NDebug.Assert("現在のシーンから " + f_strObjName + " が見つかりませんでした。", false);
			}

			return t_foundObject.gameObject;
		}
		
		
		/// <summary>逆ポーランド記法で計算</summary>
		/// <param name="formula">スペース区切りで分けました</param>
		/// <returns>計算結果 ゼロ除算は保証されません(まあ、inf を返します)</returns>
		private static float ReversePolish(string formula, char separate = ' ')
		{
			// スタック：オブジェクトの出入れを管理する
			var t_stack = new Stack<float>();

			// Pop throws InvalidOperationException when an operator has fewer than two operands,
			// and float.Parse throws on a token that is neither an operator nor a number; the
			// catch rethrows both unchanged.
			try
			{
				// formula を演算子と被演算子に分ける
				var t_operand = formula.Split(separate);

				// 演算子と被演算子を順に見ていく
				foreach (var t_o in t_operand)
				{
					// 空文字のとき飛ばす
					if (string.IsNullOrEmpty(t_o))
					{
						continue;
					}

					// e.g. "3 4 + 2 *" pushes 3 and 4, replaces them with 7, pushes 2, then leaves
					// 14.
					switch (t_o)
					{
						// 演算子が出たらスタックにある被演算子も使って計算する
						case "+":
						{
							var t_num2 = t_stack.Pop();	// 1番目に下した場合は2番目の被演算子
							var t_num1 = t_stack.Pop();

							// 計算した値をスタックに積む
							t_stack.Push(t_num1 + t_num2);
							break;
						}
						case "-":
						{
							// The right operand comes off first, so "5 2 -" pushes 5 - 2 = 3, not
							// -1.
							var t_num2 = t_stack.Pop();
							var t_num1 = t_stack.Pop();

							t_stack.Push(t_num1 - t_num2);
							break;
						}
						case "*":
						{
							var t_num2 = t_stack.Pop();
							var t_num1 = t_stack.Pop();

							t_stack.Push(t_num1 * t_num2);
							break;
						}
						case "/":
						{
							var t_num2 = t_stack.Pop();
							var t_num1 = t_stack.Pop();

							t_stack.Push(t_num1 / t_num2);
							break;
						}
						default:
							// 被演算子のとき積む
							t_stack.Push(float.Parse(t_o));
							break;
					}
				}

				// 演算の結果
				var t_result = t_stack.Pop();
				// 演算が終わったときにスタックに残りがある場合は不正な逆ポーランド記法
				if (0 < t_stack.Count)
				{
					// e.g. "1 2" still leaves 1 after 2 is popped, so it throws instead of
					// returning 2.
					throw new Exception();
				}

				return t_result;
			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>中間記法から逆ポーランド記法に変換</summary>
		/// <param name="formula">スペース区切りで分けました</param>
		/// <returns>逆ポーランド記法の数式</returns>
		private static string ToReversePolish(string formula, char separate = ' ')
		{
			// 優先順位　高：2 低：0
			Dictionary<string, int> t_priority = new Dictionary<string, int>
			{
				// 演算子
				{ "+", 0 },
				{ "-", 0 },
				{ "*", 1 },
				{ "/", 1 },
				
				// カッコ
				{ "(", 2 },
				{ ")", 2 }
			};

			// スタック：オブジェクトの出入れを管理する
			var t_stack = new Stack<string>();
			// 出力用
			var t_answerBuffer = string.Empty;

			try
			{
				// formula を演算子と被演算子に分ける
				var t_operand = formula.Split(separate);

				// e.g. "1 + 2 * 3": numbers go straight to the output, * outranks + so it is
				// stacked above it, and the final flush gives "1 2 3 * +".
				foreach (var t_o in t_operand)
				{
					// 空文字のとき飛ばす
					if (string.IsNullOrEmpty(t_o))
					{
						continue;
					}

					switch (t_o)
					{
						// 演算子のとき
						case "+":
						case "-":
						case "*":
						case "/":
						{
							// スタック内がない場合
							if (t_stack.Count < 1)
							{
								t_stack.Push(t_o);
							}
							// スタックの先端にある演算子より優先順位が高い場合
							else if (t_priority[t_stack.Peek()] < t_priority[t_o])
							{
								t_stack.Push(t_o);
							}
							// スタックの先端にある演算子の優先順位以下の場合、スタックの演算子を出力する
							else
							{
								// Pops every stacked operator of equal or higher priority, so "1 -
								// 2 + 3" emits - before stacking +, giving "1 2 - 3 +"; a "("
								// stops the popping even though it ranks 2.
								while (t_priority[t_o] <= t_priority[t_stack.Peek()])
								{
									if (t_stack.Peek().Equals("("))
									{
										break;
									}

									// 出力文字列に積む
									t_answerBuffer += t_stack.Pop() + separate;

									// スタック内が空(begin地点)
									if (t_stack.Count < 1)
									{
										break;
									}
								}

								// 現在の演算子をスタックに積む(後から来る演算子に備える)
								t_stack.Push(t_o);
							}
							break;
						}
						// カッコが開いた
						case "(":
							t_stack.Push(t_o);
							break;
						// カッコが閉じた
						case ")":
						{
							// Emits operators until the matching "(", which is then dropped; a ")"
							// with no "(" empties the stack, and Peek throws.
							while (!t_stack.Peek().Equals("("))
							{
								t_answerBuffer += t_stack.Pop() + separate;
							}
							
							// カッコ削除
							t_stack.Pop();
							break;
						}
						default:
							// 数値のとき出力文字列に積む
							t_answerBuffer += t_o + separate;
							break;
					}
				}

				// スタックに残っている演算子を出力する
				foreach (var t_oString in t_stack)
				{
					// Stack enumeration runs from top to bottom, so the operators pushed last are
					// written first.
					t_answerBuffer += t_oString + separate;
				}


				// Drops the trailing separator; a formula with no tokens leaves the buffer empty,
				// and Substring throws ArgumentOutOfRangeException.
				return t_answerBuffer.Substring(0, t_answerBuffer.Length - 1);
			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>テクスチャを読み込む</summary>
		public static Texture2D LoadTexture(string fileName)
			{
				try
				{
					// fileNameがnullの場合
					if (string.IsNullOrEmpty(fileName))
					{
						// A null or empty name returns null without calling ImportCM.
						return null;
					}

					return ImportCM.CreateTexture(fileName);
				}
				catch (Exception)
				{
					
				}
				// Any exception from ImportCM.CreateTexture is swallowed, so callers get null both
				// for an empty name and for a failed load.
				return null;
			}

	}
}
