/*
 * Defines a closed set of option status values, each a shared instance pairing an integer code
 * with display text, and maps stored codes back to those instances. The private constructor means
 * the static fields are the only instances, so a result from GetOptionStatusType can be compared
 * by reference; Equals is not overridden, so reference equality is what == and Equals give.
 */
using System;

namespace belriNo
{
    public class FXGeneralOptionStatusType
    {
        public static readonly FXGeneralOptionStatusType WAITING = new FXGeneralOptionStatusType(1, "Waiting");
        public static readonly FXGeneralOptionStatusType EFFECTIVE = new FXGeneralOptionStatusType(2, "Effective");
        public static readonly FXGeneralOptionStatusType HIT = new FXGeneralOptionStatusType(3, "Hit");
        public static readonly FXGeneralOptionStatusType EXERCISED = new FXGeneralOptionStatusType(4, "Exercised");
        public static readonly FXGeneralOptionStatusType EXPIRING = new FXGeneralOptionStatusType(5, "Expiring");
        public static readonly FXGeneralOptionStatusType EXPIRED = new FXGeneralOptionStatusType(6, "Expired");
        public static readonly FXGeneralOptionStatusType VOID = new FXGeneralOptionStatusType(7, "Void");
        public static readonly FXGeneralOptionStatusType FULLY_SETTLED = new FXGeneralOptionStatusType(8, "Fully Settled");
        /// <summary>
        /// Shares the text "Expiring" with code 5, and code 10 shares "Expired" with code 6, so
        /// ToString cannot tell them apart; compare nType or the instance instead.
        /// </summary>
        public static readonly FXGeneralOptionStatusType EXPIRING_WITH_HIT = new FXGeneralOptionStatusType(9, "Expiring");
        public static readonly FXGeneralOptionStatusType EXPIRED_WITH_HIT = new FXGeneralOptionStatusType(10, "Expired");
        public static readonly FXGeneralOptionStatusType UNKNOWN = new FXGeneralOptionStatusType(-1, "Unknown");

      private int _type;
      private string _desc;

      private FXGeneralOptionStatusType(int nType, string sDesc)
      {
          // Assigns through the public setters; because every holder shares these static
          // instances, setting nType or sDesc later changes the value seen everywhere.
          this.nType = nType;
          this.sDesc = sDesc;
      }

      public int nType
      {
          get { return _type; }
          set { _type = value; }
      }


      public string sDesc
      {
          get { return _desc; }
          set { _desc = value; }
      }

      public override string ToString()
      {
          return _desc;
      }

      /// <summary>
      /// The hash is the code itself, e.g. HIT hashes to 3; each code has one instance, so this
      /// agrees with the reference equality inherited from object.
      /// </summary>
      public override int GetHashCode()
      {
          return _type;
      }

      public static FXGeneralOptionStatusType GetOptionStatusType(int nType)
      {
          FXGeneralOptionStatusType opt = null;
          switch (nType)
          {
              case 1:
                  opt = FXGeneralOptionStatusType.WAITING;
                  break;
              case 2:
                  opt = FXGeneralOptionStatusType.EFFECTIVE;
                  break;
              case 3:
                  opt = FXGeneralOptionStatusType.HIT;
                  break;
              case 4:
                  opt = FXGeneralOptionStatusType.EXERCISED;
                  break;
              case 5:
                  opt = FXGeneralOptionStatusType.EXPIRING;
                  break;
              case 6:
                  opt = FXGeneralOptionStatusType.EXPIRED;
                  break;
              case 7:
                  opt = FXGeneralOptionStatusType.VOID;
                  break;
              case 8:
                  opt = FXGeneralOptionStatusType.FULLY_SETTLED;
                  break;
              case 9:
                  opt = FXGeneralOptionStatusType.EXPIRING_WITH_HIT;
                  break;
              case 10:
                  opt = FXGeneralOptionStatusType.EXPIRED_WITH_HIT;
                  break;
              // Any code outside 1 to 10, e.g. 0 or 11, yields UNKNOWN rather than null, so
              // callers never receive null; UNKNOWN's own code -1 also lands here.
              default:
                  opt = FXGeneralOptionStatusType.UNKNOWN;
                  break;
          }
          return opt;
      }
    }
}
