<!-- Stand-in for the phone's XAML compiler: writes the x:Name fields and InitializeComponent of a page. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform" xmlns:x="http://schemas.microsoft.com/winfx/2006/xaml">
  <xsl:output method="text"/>
  <xsl:param name="uri"/>
  <xsl:variable name="class" select="/*/@x:Class"/>
  <xsl:variable name="name">
    <xsl:call-template name="last">
      <xsl:with-param name="text" select="$class"/>
    </xsl:call-template>
  </xsl:variable>
  <xsl:variable name="named" select="//*[@x:Name][not(ancestor::*[local-name() = 'DataTemplate'])]"/>

  <xsl:template name="last">
    <xsl:param name="text"/>
    <xsl:choose>
      <xsl:when test="contains($text, '.')">
        <xsl:call-template name="last">
          <xsl:with-param name="text" select="substring-after($text, '.')"/>
        </xsl:call-template>
      </xsl:when>
      <xsl:otherwise><xsl:value-of select="$text"/></xsl:otherwise>
    </xsl:choose>
  </xsl:template>

  <xsl:template match="/">
    <xsl:text>namespace </xsl:text>
    <xsl:value-of select="substring($class, 1, string-length($class) - string-length($name) - 1)"/>
    <xsl:text>&#10;{&#10;    partial class </xsl:text>
    <xsl:value-of select="$name"/>
    <xsl:text>&#10;    {&#10;</xsl:text>
    <xsl:for-each select="$named">
      <xsl:text>        internal global::</xsl:text>
      <xsl:apply-templates select="." mode="type"/>
      <xsl:value-of select="concat(' ', @x:Name, ';&#10;')"/>
    </xsl:for-each>
    <xsl:text>&#10;        public void InitializeComponent()&#10;        {&#10;</xsl:text>
    <xsl:value-of select="concat('            global::System.Windows.Application.LoadComponent(this, new global::System.Uri(&quot;', $uri, '&quot;, global::System.UriKind.Relative));&#10;')"/>
    <xsl:for-each select="$named">
      <xsl:value-of select="concat('            this.', @x:Name, ' = (global::')"/>
      <xsl:apply-templates select="." mode="type"/>
      <xsl:value-of select="concat(')this.FindName(&quot;', @x:Name, '&quot;);&#10;')"/>
    </xsl:for-each>
    <xsl:text>        }&#10;    }&#10;}&#10;</xsl:text>
  </xsl:template>

  <xsl:template match="*" mode="type">
    <xsl:choose>
      <xsl:when test="starts-with(namespace-uri(), 'clr-namespace:')">
        <xsl:value-of select="substring-before(concat(substring-after(namespace-uri(), 'clr-namespace:'), ';'), ';')"/>
      </xsl:when>
      <xsl:otherwise>System.Windows.Controls</xsl:otherwise>
    </xsl:choose>
    <xsl:value-of select="concat('.', local-name())"/>
  </xsl:template>
</xsl:stylesheet>
