/*
 * Stacks visible child elements one after another, either top to bottom or left to right, with
 * padding, spacing, alignment on both axes, a reversed order and right-to-left support. The option
 * setters keep their values in flag bits or fields and call SetDirty when a value changes. Layout
 * works in steps. First each element measures itself through its own Layout call, and any that
 * fail are emptied. Then a Spread alignment can stretch or shrink elements along the stack, or
 * widen them across it. A final pass assigns positions, and all sizes are scaled by k.
 */
namespace C1.Win.DxToolkit
{
	internal class DxStackPanel : DxBasePanel
	{
		#region ** constructor:

		public DxStackPanel()
			: base()
		{
		}

		#endregion

		#region ** options:

		/// <summary>
		/// Alignment across and along the stack. Only inside Layout is _alignH mirrored for
		/// right-to-left, through DxTool.AdjustRtl, so the stored value stays as set.
		/// </summary>
		private DxAlignment _alignH, _alignV;

		public DxOrientation Orientation
		{
			// Flag bit 64 selects vertical stacking; when it is clear, elements flow horizontally.
			get { return GetFlags(64u)
				? DxOrientation.Vertical
               : DxOrientation.Horizontal; }
			set
			{
				bool now = (value == DxOrientation.Vertical);
				// SetDirty runs only when SetFlags returns true; the setters here treat that as
				// the signal that the bit changed.
				if (this.SetFlags(64u, now))
					this.SetDirty();
			}
		}

		public bool InverseFlow
		{
			// Flag bit 128 reverses the order in which elements are placed. In horizontal mode
			// right-to-left also reverses it, so the two cancel out.
			get { return GetFlags(128u); }
			set
			{
				if (this.SetFlags(128u, value))
					this.SetDirty();
			}
		}

		public bool JustifyToSpread
		{
			get { return GetFlags(FLAG_JustifyToSpread); }
			set
			{
				if (this.SetFlags(FLAG_JustifyToSpread, value))
				{
					// The flag only matters when the alignment along the stacking axis is Spread,
					// because Layout clears justify otherwise, so other changes skip SetDirty.
					bool vertical = GetFlags(64u);
					if (!vertical && _alignH == DxAlignment.Spread ||
						vertical && _alignV == DxAlignment.Spread)
						this.SetDirty();
				}
			}
		}

		public DxAlignment HorizontalAlignment
		{
			get { return _alignH; }
			set
			{
				if (_alignH != value)
				{
					_alignH = value;
					this.SetDirty();
				}
			}
		}

		public DxAlignment VerticalAlignment
		{
			get { return _alignV; }
			set
			{
				if (_alignV != value)
				{
					_alignV = value;
					this.SetDirty();
				}
			}
		}

		#endregion

		#region ** layout:

		/// <summary>
		/// On input, a positive width or height is fixed and kept. Zero or less means the panel
		/// computes that size from padding plus content and writes it back through the ref
		/// parameter. k scales element target sizes, minimum sizes and spacing. Returns at once
		/// when CheckLayout returns true.
		/// </summary>
		internal override void Layout(ref float width, ref float height, float k)
		{
			if (this.CheckLayout(ref width, ref height, k)) return;

			// True when the caller passed a positive, fixed size; false means that size is
			// accumulated below.
			bool autoWidth = (width > 0f), autoHeight = (height > 0f);
			bool rtl = this.RightToLeft;
			float paddingL, paddingT, paddingR, paddingB;
			this.Padding.Read(out paddingL, out paddingT, out paddingR, out paddingB, k, rtl);
			float paddingX = paddingL + paddingR;
			float paddingY = paddingT + paddingB;

			// Computed sizes start from the padding and grow as content is added in Step 2.
			if (!autoWidth)
				width = paddingX;
			if (!autoHeight)
				height = paddingY;

			var list = this.Elements.InnerList;
			int lastIndex = list.Count - 1;
			int count = 0;
			float total = 0, max = 0, width1 = 0, height1 = 0;
			// special preparations:
			DxAlignment alignH = DxTool.AdjustRtl(_alignH, rtl);
			bool inverseFlow = GetFlags(128u);
			bool justify = GetFlags(FLAG_JustifyToSpread);

			// Vertical branch: total accumulates element heights and max holds the widest element.
			// The horizontal branch mirrors it with the roles of total and max swapped.
			if (GetFlags(64u))
			{
				// vertical ...
				bool forceWidth = false;
				// Justify only applies with a fixed height and vertical Spread; otherwise the flag
				// is ignored.
				justify &= (autoHeight && _alignV == DxAlignment.Spread);
				// With a fixed width and horizontal Spread, every element gets the full inner
				// width, and elements whose scaled minimum width exceeds it are skipped.
				if (autoWidth && alignH == DxAlignment.Spread)
				{
					max = width - paddingX;
					width1 = max;
					forceWidth = true;
				}
				// STEP 1: invoke layout on each element ...
				for (int i = 0; i <= lastIndex; i++)
				{
					DxElement element = list[i];
					if (element.Visible)
					{
						bool skip = false;
						// width-1:
						if (forceWidth)
							skip |= (width1 < DxTool.FixTo1(element.MinWidth * k));
						else if (element.AutoWidth)
							width1 = 0;
						else
						{
							width1 = element.TargetWidth * k;
							skip |= width1 < 0.5f;
						}
						// height-1:
						if (element.AutoHeight)
							height1 = 0;
						else
						{
							height1 = element.TargetHeight * k;
							skip |= height1 < 0.5f;
						}
						// invoke layout:
						if (!skip)
						{
							// A zero size asks the element to size itself in that dimension; a
							// result below half a pixel counts as failed.
							element.AutoSized = (width1 == 0f || height1 == 0f);
							element.Layout(ref width1, ref height1, k);
							skip = width1 < 0.5f || height1 < 0.5f;
						}
						// commit bounds:
						if (skip)
						{
							// Failed elements get empty bounds, so later passes skip them through
							// EmptyBounds.
							element.SetBoundsEmpty();
							continue;
						}
						element.Bounds = new C1.Util.DX.RectF(width1, height1);
						if (!forceWidth && width1 > max)
							max = width1;
						total += height1;
						count++;
					}
				}
				if (count == 0)
				{
					// Nothing fit. A retry is made only with a fixed height, vertical Spread and
					// justify off; justify already implies the first two, so it returns as well.
					if (justify || !autoHeight || _alignV != DxAlignment.Spread)
						return;

					// STEP 1-s: once again if "spread" (take remaining vertical space al place at all):
					for (int i = 0; i <= lastIndex; i++)
					{
						DxElement element = list[i];
						if (element.Visible)
						{
							bool skip = false;
							// width-1:
							if (forceWidth)
								skip |= (width1 < DxTool.FixTo1(element.MinWidth * k));
							else if (element.AutoWidth)
								width1 = 0;
							else
							{
								width1 = element.TargetWidth * k;
								skip |= width1 < 0.5f;
							}
							// height-1:
							height1 = height - paddingY;
							skip |= (height1 <= DxTool.FixTo1(element.MinHeight * k));
							// invoke layout:
							if (!skip)
							{
								element.AutoSized = (width1 == 0f); // always vertical fit!
								element.Layout(ref width1, ref height1, k);
								skip = width1 < 0.5f || height1 < 0.5f;
							}
							// commit bounds:
							if (skip)
							{
								element.AutoSized = false; // allow distrib extra height
								continue;
							}
							element.Bounds = new C1.Util.DX.RectF(width1, height1);
							if (!forceWidth && width1 > max)
								max = width1;
							total += height1;
							count++;
						}
					}
					if (count == 0)
						return;
				}

				// STEP 2: move elements and align ...
				float spXboth = 0, spXall;
				// Justify turns all leftover height into gap space; spXboth is then recomputed per
				// element in Step 3.
				if (justify)
				{
					// adjust for "spread" ...
					spXall = height - paddingY - total;
				}
				else
				{
					// normal ...
					spXboth = this.VerticalSpacing * k;
					// count elements leave count - 1 gaps; for example, 4 elements with spacing 5
					// at k 1 give 15.
					spXall = spXboth * (count - 1);
				}

				if (!autoHeight)
				{
					// height already holds paddingY, so it ends as padding plus content plus gaps.
					height += total + spXall;
				}
				else if (_alignV == DxAlignment.Spread && !justify)
				{
					// resize elements:
					float excess = height - paddingY - spXall;
					// There is no room even for the gaps, so every element is emptied and nothing
					// is positioned.
					if (excess <= 0)
					{
						// collapse all:
						for (int i = 0; i <= lastIndex; i++)
						{
							DxElement element = list[i];
							if (!element.EmptyBounds)
								element.SetBoundsEmpty();
						}
						return;
					}
					excess -= total;
					// Differences under 0.7 pixel are left as they are.
					if (System.Math.Abs(excess) >= 0.7f) // note: 0.5f causes "overscaling" in crazy cases!
					{
						// distribute proportionally:
						if (!forceWidth) max = 0; // recalc later again
						float sum = total; total = 0;
						// Walks backwards, giving each element its share of what remains: delta =
						// h * excess / sum, after which both sum and excess shrink, so the last
						// element handled absorbs rounding. For example, heights 10 and 30 with 20
						// extra: 30 gets 30*20/40 = 15 and becomes 45, then 10 gets 10*5/10 = 5
						// and becomes 15, for 60 in all.
						for (int i = lastIndex; i >= 0; i--)
						{
							DxElement element = list[i];
							if (element.EmptyBounds)
								continue;
							if (!forceWidth)
								width1 = element.AutoWidth ? 0 : element.PixelWidth;
							height1 = element.PixelHeight;
							float delta = height1 * excess / sum;
							sum -= height1;
							excess -= delta;
							height1 += delta;
							if (height1 < DxTool.FixTo1(element.MinHeight * k))
							{
								// An x of -1 marks the element as too small. The column-width pass
								// skips it, and Step 3 empties it because its PixelLeft is then
								// negative.
								element.SetPixelX(-1);
								continue;
							}
							element.Layout(ref width1, ref height1, k);
							element.Bounds = new C1.Util.DX.RectF(width1, height1);
							if (!forceWidth && width1 > max)
								max = width1;
							total += height1;
						}
						// Without forceWidth, max stays 0 only when every element was marked too
						// small.
						if (max == 0)
							return; // ... else align left again
					}
				}
				if (!forceWidth)
				{
					// The width was not fixed, so the panel becomes its widest element plus
					// padding.
					if (!autoWidth)
						width += max;
					// Here the width is not fixed, because forceWidth covers the fixed case.
					// Narrower elements are laid out again at the column width max, and marked
					// elements with a nonzero left are skipped.
					if (alignH == DxAlignment.Spread)
					{
						for (int i = 0; i <= lastIndex; i++)
						{
							DxElement element = list[i];
							if (element.EmptyBounds || element.PixelLeft != 0)
								continue;
							if (element.PixelWidth == max)
								continue;
							width1 = max;
							height1 = element.PixelHeight;
							element.Layout(ref width1, ref height1, k);
							element.Bounds = new C1.Util.DX.RectF(width1, height1);
						}
					}
				}



				// STEP 3: final layout and positioning ...
				float y = paddingT;
				// Center and Far offsets apply only to a fixed height, because a computed height
				// already fits the content exactly.
				if (autoHeight)
				{
					switch (_alignV)
					{
						case DxAlignment.Center:
							y += (height - paddingY - total - spXall) / 2f;
							break;
						case DxAlignment.Far:
							y += height - paddingY - total - spXall;
							break;
					}
				}

				for (int i = 0; i <= lastIndex; i++)
				{
					// InverseFlow places elements from the last to the first.
					int j = (inverseFlow ? lastIndex - i : i);
					DxElement element = list[j];
					if (element.EmptyBounds)
						continue;
					// Elements marked with x = -1 in Step 2 are emptied here instead of placed.
					if (element.PixelLeft < 0)
					{
						element.SetBoundsEmpty();
					}
					else
					{
						// set top ...
						element.SetPixelY(y);
						y += element.PixelHeight;
						// set left ...
						switch (alignH)
						{
							case DxAlignment.Near:
							case DxAlignment.Spread:
								element.SetPixelX(paddingL);
								break;
							case DxAlignment.Center:
								element.SetPixelX((width - paddingX - element.PixelWidth) / 2f + paddingL);
								break;
							case DxAlignment.Far:
								element.SetPixelX(width - paddingR - element.PixelWidth);
								break;
						}
					}
					// Justify divides the remaining gap space evenly over the gaps still to come.
					// For example, 30 over 4 elements gives 10, 10, 10 and then 0 after the last,
					// which ends at the bottom padding.
					if (justify)
					{
						count--;
						spXboth = (count > 0 ? (spXall / count) : 0);
						spXall -= spXboth;
					}
					y += spXboth;
				}
			}
			else
			{
				// horizontal ...
				bool forceHeight = false;
				// Mirror of the vertical branch: here max sums element widths, total holds the
				// tallest height, and Spread along the stack uses the right-to-left adjusted
				// alignH.
				justify &= (autoWidth && alignH == DxAlignment.Spread);
				// With a fixed height and vertical Spread, every element gets the full inner
				// height.
				if (autoHeight && _alignV == DxAlignment.Spread)
				{
					total = height - paddingY;
					height1 = total;
					forceHeight = true;
				}
				// STEP 1: invoke layout on each element ...
				for (int i = 0; i <= lastIndex; i++)
				{
					DxElement element = list[i];
					if (element.Visible)
					{
						bool skip = false;
						// height-1:
						if (forceHeight)
							skip |= (height1 < DxTool.FixTo1(element.MinHeight * k));
						else if (element.AutoHeight)
							height1 = 0;
						else
						{
							height1 = element.TargetHeight * k;
							skip |= height1 < 0.5f;
						}
						// width-1:
						if (element.AutoWidth)
							width1 = 0;
						else
						{
							width1 = element.TargetWidth * k;
							skip |= width1 < 0.5f;
						}
						// invoke layout:
						if (!skip)
						{
							element.AutoSized = (width1 == 0f || height1 == 0f);
							element.Layout(ref width1, ref height1, k);
							skip = width1 < 0.5f || height1 < 0.5f;
						}
						// commit bounds:
						if (skip)
						{
							element.SetBoundsEmpty();
							continue;
						}
						element.Bounds = new C1.Util.DX.RectF(width1, height1);
						if (!forceHeight && height1 > total)
							total = height1;
						max += width1;
						count++;
					}
				}

				if (count == 0)
				{
					// A retry is made only with a fixed width, horizontal Spread and justify off.
					if (justify || !autoWidth || alignH != DxAlignment.Spread)
						return;

					// STEP 1-s: once again if "spread" (take remaining horizontal space al place at all):
					for (int i = 0; i <= lastIndex; i++)
					{
						DxElement element = list[i];
						if (element.Visible)
						{
							bool skip = false;
							// height-1:
							if (forceHeight)
								skip |= (height1 < DxTool.FixTo1(element.MinHeight * k));
							else if (element.AutoHeight)
								height1 = 0;
							else
							{
								height1 = element.TargetHeight * k;
								skip |= height1 <= 0;
							}
							// width-1:
							width1 = width - paddingX;
							skip |= (width1 <= DxTool.FixTo1(element.MinWidth * k));
							// invoke layout:
							if (!skip)
							{
								element.AutoSized = (height1 == 0f); // always horizontal fit!
								element.Layout(ref width1, ref height1, k);
								skip = width1 < 0.5f || height1 < 0.5f;
							}
							// commit bounds:
							if (skip)
							{
								element.AutoSized = false; // allow distrib extra width
								continue;
							}
							element.Bounds = new C1.Util.DX.RectF(width1, height1);
							if (!forceHeight && height1 > total)
								total = height1;
							max += width1;
							count++;
						}
					}
					if (count == 0)
						return;
				}

				// STEP 2: move elements and align ...
				float spYboth = 0, spYall;
				if (justify)
				{
					// All leftover width becomes gap space, which Step 3 divides.
					spYall = width - paddingX - max;
				}
				else
				{
					spYboth = this.HorizontalSpacing * k;
					spYall = spYboth * (count - 1);
				}

				if (!autoWidth)
				{
					width += max + spYall;
				}
				else if (alignH == DxAlignment.Spread && !justify)
				{
					// resize elements:
					float excess = width - paddingX - spYall;
					if (excess <= 0)
					{
						// collapse all:
						for (int i = 0; i <= lastIndex; i++)
						{
							DxElement element = list[i];
							if (!element.EmptyBounds)
								element.SetBoundsEmpty();
						}
						return;
					}
					excess -= max;
					if (System.Math.Abs(excess) >= 0.7f) // note: 0.5f causes "overscaling" in crazy cases!
					{
						// distribute proportionally:
						if (!forceHeight) total = 0; // recalc later again
						float sum = max; max = 0;
						// The same running proportional split as the vertical branch, applied to
						// widths.
						for (int i = lastIndex; i >= 0; i--)
						{
							DxElement element = list[i];
							if (element.EmptyBounds)
								continue;
							if (!forceHeight)
								height1 = element.AutoHeight ? 0 : element.PixelHeight;
							width1 = element.PixelWidth;
							float delta = width1 * excess / sum;
							sum -= width1;
							excess -= delta;
							width1 += delta;
							if (width1 < DxTool.FixTo1(element.MinWidth * k))
							{
								// The x of -1 is the same too-small marker that Step 3 later
								// empties.
								element.SetPixelX(-1);
								continue;
							}
							element.Layout(ref width1, ref height1, k);
							element.Bounds = new C1.Util.DX.RectF(width1, height1);
							if (!forceHeight && height1 > total)
								total = height1;
							max += width1;
						}
						if (total == 0)
							return; // ... else align top again
					}
				}
				if (!forceHeight)
				{
					// An unfixed height becomes the tallest element plus padding.
					if (!autoHeight)
						height += total;
					// With the height fixed by the caller, elements shorter than the row height
					// are laid out again at that height.
					if (_alignV == DxAlignment.Spread)
					{
						for (int i = 0; i <= lastIndex; i++)
						{
							DxElement element = list[i];
							if (element.EmptyBounds || element.PixelLeft != 0)
								continue;
							if (element.PixelHeight == total)
								continue;
							height1 = total;
							width1 = element.PixelWidth;
							element.Layout(ref width1, ref height1, k);
							element.Bounds = new C1.Util.DX.RectF(width1, height1);
						}
					}
				}


				// STEP 3: final layout and positioning ...
				float x = paddingL;
				// Center and Far offsets apply only with a fixed width.
				if (autoWidth)
				{
					switch (alignH)
					{
						case DxAlignment.Center:
							x += (width - paddingX - max - spYall) / 2f;
							break;
						case DxAlignment.Far:
							x += width - paddingX - max - spYall;
							break;
					}
				}

				for (int i = 0; i <= lastIndex; i++)
				{
					// Right-to-left reverses the order, and InverseFlow reverses it again, so with
					// both set elements go first to last.
					int j = (inverseFlow ^ rtl ? lastIndex - i : i);
					DxElement element = list[j];
					if (element.EmptyBounds)
						continue;
					if (element.PixelLeft < 0)
					{
						element.SetBoundsEmpty();
					}
					else
					{
						// set left ...
						element.SetPixelX(x);
						x += element.PixelWidth;
						// set top ...
						switch (_alignV)
						{
							case DxAlignment.Near:
							case DxAlignment.Spread:
								element.SetPixelY(paddingT);
								break;
							case DxAlignment.Center:
								element.SetPixelY((height - paddingY - element.PixelHeight) / 2f + paddingT);
								break;
							case DxAlignment.Far:
								element.SetPixelY(height - paddingB - element.PixelHeight);
								break;
						}
					}
					// The same even split of leftover width over the remaining gaps.
					if (justify)
					{
						count--;
						spYboth = (count > 0 ? (spYall / count) : 0);
						spYall -= spYboth;
					}
					x += spYboth;
				}
			}
		}
		#endregion
	}
}
