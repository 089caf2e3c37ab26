/*
 * Holds an integer balance that callers change only through these methods. Negative amounts throw
 * ArgumentException, and removing more than the balance throws OutOfMoneyException, leaving the
 * balance as it was.
 */
using System;

namespace ShopSystem
{
    public class OutOfMoneyException : Exception
    {
        public OutOfMoneyException() : base() { }
    }

    internal class Money : IMoney
    {
        private int _currentMoney;
        // The score's combo payout adds money from a thread-pool thread: the balance changes under
        // this lock only.
        private readonly object _lock = new object();

        internal Money() { }

        public int CurrentMoney { get { return _currentMoney; } }

        public void AddMoney(int amount)
        {
            if(amount < 0)
            {
                // The sign check comes before the lock, so a bad amount throws without touching
                // the balance.
                throw new ArgumentException("When adding money, the amount of money added must not be negative!");
            }
            lock (_lock)
            {
                _currentMoney += amount;
            }

        }

        public void RemoveMoney(int amount)
        {
            if (amount < 0)
            {
                throw new ArgumentException("When removing money, the amount of money removed must not be negative!");
            }

            lock (_lock)
            {
                // The check sits inside the lock, so no other add or remove can run between it and
                // the subtraction; with 20 held, RemoveMoney(30) throws and 20 stays.
                if(amount > _currentMoney)
                {
                    throw new OutOfMoneyException();
                }
                _currentMoney -= amount;
            }
        }

        public void RemoveAllMoney()
        {
            lock (_lock)
            {
                _currentMoney = 0;
            }
        }
    }
}
