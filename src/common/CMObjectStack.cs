/*
 * Fixed-capacity last-in-first-out stack over an array sized once at construction. m_top holds the
 * index of the top item, with -1 meaning empty. push, pop and peek throw CMException with
 * CMErrors.STACK on overflow or when empty.
 */
namespace com.prirevia.mobile.common {
    /// <summary>
    /// Imagine ... an object stack ... 
    /// Note this is NOT thread safe.
    /// 
    /// @module COMMMON
    /// </summary>
    public class CMObjectStack {
        private  System.Object[] m_items;
        private  int m_top;
        
        public virtual bool Empty {
            get {
                return m_top == -1;
            }
        }
        
        public CMObjectStack(int maxDepth) 
        {
            m_items = new System.Object[maxDepth];
            m_top = - 1;
        }
        
        // ---------------------------------------------------------------------------
        public virtual System.Object peek() 
        {
            if (m_top == -1) {
                throw new CMException(CMErrors.STACK, "stack empty");
            }
            
            return m_items[m_top];
        }
        
        public virtual void  push(System.Object item) 
        {
            if (m_top == m_items.Length - 1) {
                throw new CMException(CMErrors.STACK, "stack overflow");
            }
            
            // m_top is incremented before the store, so the first push lands at index 0.
            m_items[m_top = m_top + 1] = item;
        }
        
        public virtual System.Object pop() 
        {
            if (m_top == -1) {
                throw new CMException(CMErrors.STACK, "stack empty");
            }
            
            return m_items[m_top--];
        }
        
        public virtual int size() 
        {
            return m_top + 1;
        }
        
        /// <summary>
        /// There is no range check. Pushing A, B and C gives m_top 2, so objectAt(2) is A and
        /// objectAt(3) throws IndexOutOfRangeException from the array.
        /// </summary>
        public virtual System.Object objectAt(int indexFromTop) 
        {
            // The index is counted from the top: 0 is the top item.
            return m_items[m_top - indexFromTop];
        }
    }//end-class: CMObjectStack
}
