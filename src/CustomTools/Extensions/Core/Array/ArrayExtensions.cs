using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

namespace CustomTools.Extensions.Core.Array
{
    public static class ArrayExtensions
    {
        #region To Array

        public static T[] ToArray<T>(this IEnumerable<T> e)
        {
            // The list copy is created, converted to an array and then emptied; the returned array
            // is a separate copy.
            if (e.IsNull()) throw new NullReferenceException();

            // Convert IEnumerable to List
            List<T> ls = new List<T>(e);

            // Convert List to Array
            T[] a = ls.ToArray();

            // Help GC
            ls.Clear();

            return a;
        }


        #endregion

        #region Common

        public static bool IsNullOrEmpty(this ICollection c)
        {
            return c.IsNull() || c.Count.Equals(0);
        }

        public static bool IsArray<T>(this T o)
        {
            return typeof(T).IsArray;
        }

        public static T[] OrEmpty<T>(this T[] a)
        {
            return a.Or(new T[0]);
        }
        #endregion

        #region Add

        /// <summary>
        /// Array.Resize allocates a new array and stores it in a, so other references to the old
        /// array keep the old contents.
        /// </summary>
        public static void Add<T>(ref T[] a, T b)
        {
            if (a.IsNull()) throw new NullReferenceException();

            System.Array.Resize<T>(ref a, a.Length + 1);
            a[a.Length - 1] = b;
        }

        public static void AddRange<T>(ref T[] a, T[] b)
        {
            if (a.IsNull()) throw new NullReferenceException();
            if (b.IsNull()) throw new NullReferenceException();

            int oldALength = a.Length;

            // Example: with a of length 2 and b of length 3, a grows to 5 and b lands at indices 2
            // to 4.
            System.Array.Resize<T>(ref a, a.Length + b.Length);

            for (int i = oldALength; i < b.Length + oldALength; i++)
                a[i] = b[i - oldALength];
        }
        #endregion

        #region Insert

        /// <summary>
        /// Inserts at index
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="a">The target array</param>
        /// <param name="index">Index</param>
        /// <param name="b">Object</param>
        public static void Insert<T>(ref T[] a, int index, T b)
        {
            if (a.IsNull()) throw new NullReferenceException();
            // index may equal a.Length, which appends.
            if (index < 0 || index > a.Length) throw new ArgumentOutOfRangeException();

            System.Array.Resize<T>(ref a, a.Length + 1);

            // Shifting runs from the end so no element is overwritten before it has been moved.
            for (int i = a.Length - 1; i > index; i--)
                a[i] = a[i - 1];

            a[index] = b;
        }

        public static void InsertRange<T>(ref T[] a, int index, T[] b)
        {
            if (a.IsNull()) throw new NullReferenceException();
            if (b.IsNull()) throw new NullReferenceException();
            if (index < 0 || index > a.Length) throw new ArgumentOutOfRangeException();

            // Example: [1,2,3] with [9,8] inserted at 1 becomes [1,9,8,2,3]; the shift runs
            // backwards so the tail is moved before being overwritten.
            System.Array.Resize<T>(ref a, a.Length + b.Length);

            // Sag Kaydirma
            for(int i = a.Length - 1; i >= index + b.Length; i--)
                a[i] = a[i - b.Length];

            // Yeni arrayi ekle
            for(int i = index; i < b.Length + index; i++)
                a[i] = b[i - index];
        }
        #endregion

        #region Remove


        /// <summary>
        /// Removes the specified array
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="a">The target Array</param>
        /// <param name="b">Object</param>
        /// <returns>true if the object is removed from the Array</returns>
        public static bool Remove<T>(ref T[] a, T b)
        {
            if (a.IsNull()) throw new NullReferenceException();

            for (int i = 0; i < a.Length; i++)
            {
                // Only the first element equal to b is removed; a null slot is compared without
                // calling Equals on it.
                if (Equals(a[i], b))
                {
                    RemoveAt<T>(ref a, i);
                    return true;
                }
            }
            return false;
        }

        public static void RemoveAll<T>(ref T[] a, Predicate<T> match)
        {
            if (a.IsNull()) throw new NullReferenceException();
            if (match.IsNull()) throw new NullReferenceException();

            for (int i = 0; i < a.Length; i++)
            {
                if (match(a[i]))
                {
                    // Removal shifts the next element into slot i, so i is decremented to test
                    // that slot again; every removal reallocates the array.
                    RemoveAt<T>(ref a, i);
                    i--;
                }
            }
        }
        /// <summary>
        /// Removes the object at the specified index
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="a">The target Array</param>
        /// <param name="index"></param>

        public static void RemoveAt<T>(ref T[] a, int index)
        {
            if (a.IsNull()) throw new NullReferenceException();
            if (index < 0 || index >= a.Length) throw new ArgumentOutOfRangeException();

            // Elements after index move one slot left, then the array shrinks by one.
            for (int i = index; i < a.Length - 1; i++)
                a[i] = a[i + 1];

            if (a.Length > 0)
                System.Array.Resize<T>(ref a, a.Length - 1);
        }


        public static void Clear<T>(ref T[] a)
        {
            // Array.Resize to 0 also turns a null reference into an empty array.
            System.Array.Resize<T>(ref a, 0);
        }
        #endregion

        /// <summary>
        /// Fills all array slot with the T value.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="a">The target Array</param>
        /// <param name="b"></param>
        /// <returns>The current array</returns>
        public static T[] Fill<T>(this T[] a, T b)
        {
            // Fill and Swap work in place and return the same array so calls can be chained.
            if (a.IsNull()) throw new NullReferenceException();

            for (int i = 0; i < a.Length; i++)
                a[i] = b;
            return a;
        }

        /// <summary>
        /// Swaps the index of the object
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="a">The target Array</param>
        /// <param name="fromIndex"></param>
        /// <param name="toIndex"></param>
        /// <returns>The current array</returns>
        public static T[] Swap<T>(this T[] a, int fromIndex, int toIndex)
        {
            if (a.IsNull()) throw new NullReferenceException();
            if (fromIndex < 0 || fromIndex >= a.Length) throw new ArgumentOutOfRangeException();
            if (toIndex < 0 || toIndex >= a.Length) throw new ArgumentOutOfRangeException();

            T temp = a[fromIndex];
            a[fromIndex] = a[toIndex];
            a[toIndex] = temp;

            return a;
        }

        /// <summary>
        /// Sorts the array.
        /// </summary>
        /// <param name="comparison">by default, uses default comparison.</param>
        /// <returns>the current array</returns>
        public static T[] Sort<T>(this T[] a, Comparison<T> comparison = null)
        {
            if (a.IsNull()) throw new NullReferenceException();


            // Without a comparison, Array.Sort uses the default comparer, which throws
            // InvalidOperationException for elements without IComparable; sorting is in place.
            if (comparison.IsNull())
                System.Array.Sort<T>(a);
            else
                System.Array.Sort<T>(a, comparison);

            

            return a;
        }

        /// <summary>
        /// Concats the source array with the other arrays. The source array will not get modified in case of Null or EmtyArray.
        /// </summary>
        /// <param name="b">it isn't similar with Array.Concat</param>
        /// <returns>The new Array</returns>
        public static T[] Concat<T>(this T[] a, params T[][] b)
        {
            if (a.IsNull()) throw new NullReferenceException();
            if (b.IsNull()) throw new NullReferenceException();

            // Null arrays in b count as length 0 and contribute nothing; a itself is never
            // written.
            int length = a.Length;

            // Get total length of arrays
            for (int i = 0; i < b.Length; i++)
                length += b[i].OrEmpty().Length;





            // Example: [1] concatenated with [2,3] and null gives the new array [1,2,3].
            T[] arr = new T[length];

            // Fill the source array
            for (int i = 0; i < a.Length; i++)
                arr[i] = a[i];


            // Fill the remaining part
            int curIter = a.Length;
            for (int i = 0; i < b.Length; i++)
            {
                for (int j = 0; j < b[i].OrEmpty().Length; j++)
                    arr[curIter + j] = b[i][j];


                curIter += b[i].OrEmpty().Length;
            }





            return arr;
        }
        
        /// <summary>
        /// Creates a sliced array from main array beginning with the given index. The end of the array is defined by count property.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="a">The target Array</param>
        /// <param name="fromIndex"></param>
        /// <param name="count"></param>
        /// <returns>A new Array copy of specified section of main array.</returns>
        public static T[] Slice<T>(this T[] a, int fromIndex, int count)
        {
            if (a.IsNull()) throw new NullReferenceException();
            if (fromIndex < 0 || fromIndex >= a.Length) throw new ArgumentOutOfRangeException("fromIndex");
            // count is used as an exclusive end index: it bounds the loop and the result length is
            // count − fromIndex.
            if (count <= 0 || count > a.Length) throw new ArgumentOutOfRangeException("count");
            if (fromIndex >= count) throw new ArgumentException("fromIndex >= count");


            // Initialize Target Array
            T[] sa = new T[count - fromIndex];

            for (int i = fromIndex; i < count; i++)
                sa[i - fromIndex] = a[i];

            return sa;
        }
        /// <summary>
        /// Gets all elements from a specific starting point to end of the list.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="a">The target Array</param>
        /// <param name="fromIndex">Starting index</param>
        /// <returns></returns>
        public static T[] Slice<T>(this T[] a, int fromIndex = 0)
        {
            if (a.IsNull()) throw new NullReferenceException();

            // Slice(fromIndex, count) needs fromIndex below a.Length, so an empty array gives its
            // empty remainder here.
            if (a.Length == 0 && fromIndex == 0) return new T[0];
            return a.Slice(fromIndex, a.Length);
        }


        /// <summary>
        /// Deep Comparation.
        /// Quick Note; Uses struct rule.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="b">Object</param>
        /// <returns>true if objects are identical.</returns>
        public static bool DeepEqual<T>(this T[] a, T[] b) where T : struct
        {
            if (a.IsNull()) throw new NullReferenceException();
            if (b.IsNull()) throw new NullReferenceException();

            // Arrays of different lengths are never equal; elements are compared in order with
            // Equals.
            if (a.Length != b.Length)
                return false;

            for (int i = 0; i < a.Length; i++)
            {
                if (!a[i].Equals(b[i]))
                    return false;
            }

            return true;
        }
        
        /// <summary>
        /// Creates a copy of Array.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="a">The target Array</param>
        /// <returns>The new array.</returns>
        public static T[] Copy<T>(this T[] a)
        {
            if (a.IsNull()) throw new NullReferenceException();

            // Shallow copy: reference-type elements are shared with the source.
            T[] ca = new T[a.Length];

            for (int i = 0; i < a.Length; i++)
                ca[i] = a[i];

            return ca;
        }

        public static TOutput[] ConvertAll<TInput, TOutput>(this TInput[] a, Converter<TInput, TOutput> c)
        {
            if (a.IsNull()) throw new NullReferenceException();

            // An empty source yields a new empty array without calling the converter.
            return a.Length > 0 ? System.Array.ConvertAll<TInput, TOutput>(a, c) : new TOutput[0];
        }
        #region LINQ


        public static bool Contains<T>(this T[] a, T o)
        {
            // A null or empty array returns false instead of throwing.
            if (a.IsNullOrEmpty()) return false;

            foreach (T i in a)
                if (Equals(i, o)) return true;
            
            return false;
        }

        /// <returns>The zero-based index of the first occurrence of a value in one-dimensional Array.</returns>
        public static int IndexOf<T>(this T[] a, T o)
        {
            if (a.IsNull()) throw new NullReferenceException();

            return System.Array.IndexOf<T>(a, o);
        }


        public static bool Exists<T>(this T[] a, Predicate<T> match) where T : class
        {
            if (a.IsNull()) throw new NullReferenceException();
            if (match.IsNull()) throw new NullReferenceException();

            // Array.Find returns default(T) when nothing matches, which the class constraint makes
            // null, and null is read as no match.
            return !System.Array.Find<T>(a, match).IsNull();
        }

        public static T Find<T>(this T[] a, Predicate<T> match)
        {
            if (a.IsNull()) throw new NullReferenceException();
            if (match.IsNull()) throw new NullReferenceException();

            return System.Array.Find<T>(a, match);
        }

        public static T[] FindAll<T>(this T[] a, Predicate<T> match)
        {
            if (a.IsNull()) throw new NullReferenceException();
            if (match.IsNull()) throw new NullReferenceException();

            return System.Array.FindAll<T>(a, match);
        }

        public static int FindIndex<T>(this T[] a, Predicate<T> match)
        {
            if (a.IsNull()) throw new NullReferenceException();
            if (match.IsNull()) throw new NullReferenceException();

            return System.Array.FindIndex<T>(a, match);
        }


      
        /// <summary>
        /// Returns the first element in array.
        /// </summary>
        public static T First<T>(this T[] a) where T : class
        {
            // First and Last return null for a null or empty array.
            return a.IsNullOrEmpty() ? null : a[0];
        }

        /// <summary>
        /// Returns the last element in array.
        /// </summary>
        public static T Last<T>(this T[] a) where T : class
        {
            return a.IsNullOrEmpty() ? null : a[a.Length - 1];
        }

        /// <summary>
        /// Returns the next element of base array.
        /// </summary>
        public static T Next<T>(this T[] a, T o) where T : class
        {
            if (a.IsNullOrEmpty()) return null;

            // The loop stops before the last element, so a match on the last element returns null.
            for (int i = 0; i < a.Length - 1; i++)
                if (Equals(a[i], o)) return a[i + 1];
            
            return null;
        }

        /// <summary>
        /// Fall into the loop when the last element in the array is passed. First returns the first element.
        /// </summary>
        public static T NextLoop<T>(this T[] a, T o) where T : class
        {
            if (a.IsNullOrEmpty()) return null;

            for (int i = 0; i < a.Length; i++)
                if (Equals(a[i], o)) return a[(i + 1) % a.Length];

            return null;
        }

        /// <summary>
        /// Returns the previous element of base array.
        /// </summary>
        public static T Previous<T>(this T[] a, T o) where T : class
        {
            if (a.IsNullOrEmpty()) return null;

            // Starts at 1, so a match on the first element returns null.
            for (int i = 1; i < a.Length; i++)
                if (Equals(a[i], o)) return a[i - 1];

            return null;
        }

        /// <summary>
        /// Fall into the loop when the first element in the array is passd. Return the last element when it is the first element of the array.
        /// </summary>
        public static T PreviousLoop<T>(this T[] a, T o) where T : class
        {
            if (a.IsNullOrEmpty()) return null;

            for (int i = 0; i < a.Length; i++)
                if (Equals(a[i], o)) return a[(i - 1 + a.Length) % a.Length];

            return null;
        }

        /// <summary>
        /// Returns a String that represents elements of Array
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="separator">If not defined like a null value, returns whole values in Array.</param>
        /// <returns></returns>
        public static string ToString<T>(this T[] a, string separator = null)
        {
            if (a.IsNull()) throw new NullReferenceException();

            StringBuilder sb = new StringBuilder();


            for(int i = 0; i < a.Length; i++)
            {
                sb.Append(a[i].ToString());

                // The separator goes only between elements, never after the last one.
                if (!separator.IsNullOrEmpty() && i < a.Length - 1)
                    sb.Append(separator);

            }


            

            return sb.ToString();
        }
        /// <summary>
        /// The method performs certain action for each element in the given Array.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="a">The target Array</param>
        /// <param name="m">The delegate to perform on each element of the Array.</param>
        /// <param name="forwardOrder">Is forward order?</param>
        public static void DoForAll<T>(this T[] a, Action<T> m, bool forwardOrder = true)
        {
            // A null action does nothing; forwardOrder set to false visits from the last element
            // to the first.
            if (!m.IsNull())
            {
                if (forwardOrder)
                {
                    for (int i = 0; i < a.Length; i++)
                        m(a[i]);
                }
                else
                {
                    for (int i = a.Length - 1; i >= 0; i--)
                        m(a[i]);
                }
            }
        }


        #endregion
    }

}
